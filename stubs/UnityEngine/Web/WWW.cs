// Stand-in for the Unity engine: WWW, loading a URL (file:// from disk, http(s):// over the network).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A coroutine can yield it until it is done. A file:// URL is read at once; an http(s):// URL is
    /// fetched in the background with a short timeout and error says why when it fails. audioClip
    /// decodes the bytes as a PCM WAV.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const int TimeoutSeconds = 5;

        private sealed class Result
        {
            public byte[] bytes;
            public string error;
        }

        private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };

        private readonly string m_Url;
        private Result m_Result;
        private Task<Result> m_Task;
        private CancellationTokenSource m_Cancel;
        private AudioClip m_AudioClip;
        private bool m_AudioClipMade;

        public WWW(string url)
        {
            m_Url = url;
            if (url == null)
            {
                m_Result = new Result { error = "URL is null" };
            }
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                m_Result = ReadFile(url);
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_Cancel = new CancellationTokenSource();
                m_Task = Fetch(url, m_Cancel.Token);
            }
            else
            {
                m_Result = new Result { error = "Unsupported URL: " + url };
            }
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return Done() != null; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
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

        /// <summary>The downloaded bytes (empty while loading or after an error).</summary>
        public byte[] bytes
        {
            get
            {
                Result r = Done();
                return r == null || r.bytes == null ? new byte[0] : r.bytes;
            }
        }

        /// <summary>The bytes read as UTF-8 text (a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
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
                if (m_AudioClipMade)
                {
                    return m_AudioClip;
                }
                Result r = Done();
                if (r == null)
                {
                    return null;
                }
                m_AudioClipMade = true;
                if (r.error != null)
                {
                    return null;
                }
                string decodeError;
                m_AudioClip = WavDecoder.Decode(r.bytes, ClipName(), out decodeError);
                if (m_AudioClip == null)
                {
                    Debug.LogError("WWW.audioClip: cannot decode " + m_Url + ": " + decodeError);
                }
                return m_AudioClip;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        /// <summary>Abandons a download still running.</summary>
        public void Dispose()
        {
            if (m_Cancel != null && !isDone)
            {
                m_Cancel.Cancel();
            }
        }

        private Result Done()
        {
            if (m_Result == null && m_Task != null && m_Task.IsCompleted)
            {
                m_Result = m_Task.Status == TaskStatus.RanToCompletion ? m_Task.Result : new Result { error = "Request failed" };
            }
            return m_Result;
        }

        private string ClipName()
        {
            string path = m_Url;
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
                return new Result { error = "Couldn't open file " + path + ": " + e.Message };
            }
        }

        private static async Task<Result> Fetch(string url, CancellationToken cancel)
        {
            try
            {
                using (HttpResponseMessage response = await s_Http.GetAsync(url, cancel).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return new Result { bytes = body, error = (int)response.StatusCode + " " + response.ReasonPhrase };
                    }
                    return new Result { bytes = body };
                }
            }
            catch (OperationCanceledException)
            {
                return new Result { error = cancel.IsCancellationRequested ? "Request aborted" : "Request timed out after " + TimeoutSeconds + " s" };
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
