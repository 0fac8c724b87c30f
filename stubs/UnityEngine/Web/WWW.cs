// Stand-in for the Unity engine: WWW, loading a URL (file:// from disk, http(s):// over the network).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine can yield it until it is done. A file:// URL is read at once; an http(s):// URL is
    /// fetched in the background with a short timeout and error says why when it fails. audioClip
    /// decodes the bytes as a PCM WAV.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private const int TimeoutSeconds = 5;

        private sealed class Result
        {
            public byte[] bytes;
            public string error;
        }

        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };

        private readonly string address;
        private Result result;
        private Task<Result> download;
        private AudioClip clip;
        private bool clipMade;

        public WWW(string url)
        {
            address = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                result = ReadFile(url);
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                download = Fetch(url);
            }
            else
            {
                result = new Result { error = "cannot load " + url + ": only file:// and http(s):// addresses load" };
            }
        }

        /// <summary>Null on success (and while loading), else what went wrong.</summary>
        public string error
        {
            get
            {
                Result r = Done();
                return r == null ? null : r.error;
            }
        }

        /// <summary>The downloaded bytes read as UTF-8 text (a byte order mark is dropped; empty while loading or after an error).</summary>
        public string text
        {
            get
            {
                Result r = Done();
                byte[] b = r == null || r.bytes == null ? new byte[0] : r.bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
                {
                    return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                }
                return Encoding.UTF8.GetString(b);
            }
        }

        /// <summary>The bytes decoded as a PCM WAV, named after the file; null (with an error logged) when they are not one.</summary>
        public AudioClip audioClip
        {
            get
            {
                if (clipMade)
                {
                    return clip;
                }
                Result r = Done();
                if (r == null)
                {
                    return null;
                }
                clipMade = true;
                if (r.error != null)
                {
                    return null;
                }
                string decodeError;
                clip = WavDecoder.Decode(r.bytes, ClipName(), out decodeError);
                if (clip == null)
                {
                    Debug.LogError("WWW.audioClip: cannot decode " + address + ": " + decodeError);
                }
                return clip;
            }
        }

        public override bool keepWaiting
        {
            get { return Done() == null; }
        }

        private Result Done()
        {
            if (result == null && download != null && download.IsCompleted)
            {
                result = download.Status == TaskStatus.RanToCompletion ? download.Result : new Result { error = "Request failed" };
            }
            return result;
        }

        private string ClipName()
        {
            string path = address;
            int query = path.IndexOfAny(new[] { '?', '#' });
            if (query >= 0 && !path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(0, query);
            }
            return Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
        }

        private static Result ReadFile(string url)
        {
            string path = url.Substring("file://".Length);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':')
            {
                // file:///C:/... on Windows.
                path = path.Substring(1);
            }
            if (!File.Exists(path) && path.IndexOf('%') >= 0)
            {
                string unescaped = Uri.UnescapeDataString(path);
                if (File.Exists(unescaped))
                {
                    path = unescaped;
                }
            }
            try
            {
                return new Result { bytes = File.ReadAllBytes(path) };
            }
            catch (Exception e)
            {
                return new Result { error = "cannot read " + path + ": " + e.Message };
            }
        }

        private static async Task<Result> Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await http.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return new Result { bytes = body, error = (int)response.StatusCode + " " + response.ReasonPhrase };
                    }
                    return new Result { bytes = body };
                }
            }
            catch (OperationCanceledException)
            {
                return new Result { error = "no answer within " + TimeoutSeconds + " s" };
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                return new Result { error = inner.Message };
            }
        }
    }
}
