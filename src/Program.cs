/*
 * Builds a Game2D and hands control to its Run loop.
 */
namespace erutnevdAtxeT {
    static class Program {
        static void Main() {
            new Game2D().Run();
        }
    }
}
