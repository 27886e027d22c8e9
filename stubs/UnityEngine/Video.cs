// Stand-in for UnityEngine.Video's VideoPlayer: keeps its address and whether it plays (there is no screen).
using System;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("video plays: " + url);
        }

        public void Stop() => isPlaying = false;
    }
}
