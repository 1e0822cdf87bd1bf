// Stand-in for SilverSprite's audio: there is no sound device here, so a sound is loaded from its
// file and an instance keeps only whether it is playing, with no output.
namespace SilverArcade.SilverSprite.Audio {
    public class SoundEffect {
        internal byte[] wave;

        internal SoundEffect(byte[] wave) {
            this.wave = wave;
        }

        public SoundEffectInstance Play(float volume, float pitch, float pan, bool loop) {
            SoundEffectInstance instance = new SoundEffectInstance();
            instance.Play();
            return instance;
        }
    }

    public class SoundEffectInstance {
        internal bool playing;

        public void Play() {
            playing = true;
        }

        public void Pause() {
            playing = false;
        }
    }
}
