// Stand-in for XNA Framework 3.1's audio (Microsoft.Xna.Framework.Audio). No sound is made and no
// XACT project, wave bank or sound bank file is read: a cue that plays writes "sound: <cue name>" to
// standard output, and Stop or Dispose end it.
using System;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        Immediate
    }

    public struct AudioCategory
    {
    }

    public class AudioEngine
    {
        public AudioEngine(string settingsFile)
        {
        }

        public AudioCategory GetCategory(string name)
        {
            return new AudioCategory();
        }

        public void Update()
        {
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }
    }

    public class Cue : IDisposable
    {
        readonly string name;
        bool ended;

        internal Cue(string name)
        {
            this.name = name;
        }

        public void Play()
        {
            if (!ended)
            {
                Console.Out.WriteLine("sound: " + name);
            }
        }

        public void Stop(AudioStopOptions options)
        {
            ended = true;
        }

        public void Dispose()
        {
            ended = true;
        }
    }
}
