// Stand-in for UnityEngine.Video's VideoPlayer: keeps its address and prints what it plays (there is no screen).
using System;

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public void Play() => Console.WriteLine("video plays: " + url);
        public void Stop() { }
    }
}
