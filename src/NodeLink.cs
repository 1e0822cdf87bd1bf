/*
 * Takes a target's fields; list and dictionary are shared by reference, so later additions appear
 * in both.
 */
using System.Windows;
using SilverArcade.SilverSprite.Graphics;

namespace erutnevdAtxeT
{
    class NodeLink : Node
    {
        public Node set_target(Node target)
        {
            text = target.text;
            graphic = target.graphic;
            available = target.available;
            partial_dict = target.partial_dict;
            return this;
        }
    }
}
