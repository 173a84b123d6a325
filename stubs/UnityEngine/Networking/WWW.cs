// Stand-in for Unity's WWW: a real HTTP GET started by the constructor (URL rewritten by the UrlMap setting); texture sized from PNG/JPEG headers.
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : System.IDisposable
    {
        readonly Task request;
        byte[] data = new byte[0];

        public string error { get; private set; }
        public bool isDone { get { return UnityWebRequest.Finished(request); } }

        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                var result = await UnityWebRequest.Fetch(url);
                data = result.data;
                error = result.error;
            });
        }

        /// <summary>A texture with the image's size, or 1x1 when the data is not a PNG or JPEG.</summary>
        public Texture2D texture
        {
            get
            {
                int width = 1, height = 1;
                var d = data;
                if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                {
                    width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                    height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                }
                else if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
                {
                    // Walk the JPEG segments to the first start-of-frame marker (C0-CF but C4, C8, CC).
                    for (int i = 2; i + 9 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
                    {
                        int m = d[i + 1];
                        if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                        {
                            height = d[i + 5] << 8 | d[i + 6];
                            width = d[i + 7] << 8 | d[i + 8];
                            break;
                        }
                    }
                }
                return new Texture2D(width, height);
            }
        }

        /// <summary>Nothing native to release here; the request's task ends by itself.</summary>
        public void Dispose() { }
    }
}
