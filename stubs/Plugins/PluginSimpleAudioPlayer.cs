// Stands in for Xam.Plugin.SimpleAudioPlayer: the phone has no speaker, so nothing is played.
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        bool Load(Stream audioStream);
        void Play();
    }

    public static class CrossSimpleAudioPlayer
    {
        public static ISimpleAudioPlayer CreateSimpleAudioPlayer()
        {
            return new SimpleAudioPlayer();
        }

        class SimpleAudioPlayer : ISimpleAudioPlayer
        {
            public bool Load(Stream audioStream)
            {
                return audioStream != null;
            }

            public void Play()
            {
            }
        }
    }
}
