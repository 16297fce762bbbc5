// Stand-in for UnityEngine's WWW: reads local files at once; a file that is not there reads as a blank placeholder image.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // Any bytes serve: LoadImage decodes nothing. Two, as Helper.Decode drops the first.
        static readonly byte[] BlankImage = new byte[2];
        readonly string m_Path;
        byte[] m_Bytes;

        public WWW(string url)
        {
            this.url = url;
            m_Path = url.StartsWith("file://") ? url.Substring(7) : url;
        }

        public string url { get; }
        public override bool keepWaiting => false;
        public bool isDone => true;
        public string error => null;
        public byte[] bytes => m_Bytes ??= File.Exists(m_Path) ? File.ReadAllBytes(m_Path) : BlankImage;
        public Texture2D texture => new Texture2D(1, 1) { name = m_Path };
        public Texture2D textureNonReadable => new Texture2D(1, 1) { name = m_Path };
        public void Dispose() => m_Bytes = null;
    }
}
