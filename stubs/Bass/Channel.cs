// Stand-in for a BASS stream (Un4seen.Bass): decoded audio plus a wall-clock play position, no device.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Un4seen.Bass
{
    internal class Channel
    {
        private const int ChunkFrames = 4096;

        public string Name;
        public int Rate;
        public int Chans;

        // Interleaved float samples; _filled of them are decoded so far
        private float[] _data;
        private long _filled;
        private volatile bool _freed;
        private long _length;

        private bool _playing;
        private bool _started;
        private long _basePos;
        private long _startTicks;

        private Func<float[], int, int, int> _read;
        private IDisposable _source;

        private readonly object _lock = new object();

        private int BlockAlign
        {
            get { return Chans * 4; }
        }

        // Opens the bytes with NVorbis (Ogg) or NLayer (MPEG); null when neither can decode them.
        public static Channel Open(byte[] bytes, int offset, int count, string name, string ext)
        {
            if (bytes == null || offset < 0 || count <= 0 || offset + count > bytes.Length)
                return null;

            Channel ch = new Channel();
            ch.Name = name;
            long estimate = 0;
            Stream ms = new MemoryStream(bytes, offset, count, false);
            try
            {
                if (IsOgg(bytes, offset, count))
                {
                    NVorbis.VorbisReader v = new NVorbis.VorbisReader(ms, true);
                    ch._source = v;
                    ch._read = v.ReadSamples;
                    ch.Rate = v.SampleRate;
                    ch.Chans = v.Channels;
                    estimate = v.TotalSamples * v.Channels;
                }
                else if (IsMpeg(bytes, offset, count, ext))
                {
                    NLayer.MpegFile m = new NLayer.MpegFile(ms);
                    ch._source = m;
                    ch._read = m.ReadSamples;
                    ch.Rate = m.SampleRate;
                    ch.Chans = m.Channels;
                    // NLayer gives the length in bytes of float samples
                    estimate = m.Length / 4;
                }
                else
                {
                    return null;
                }

                if (ch.Rate <= 0 || ch.Chans <= 0)
                {
                    ch._source.Dispose();
                    return null;
                }

                ch._data = new float[Math.Max(estimate, ChunkFrames * ch.Chans)];
                ch._length = estimate * 4;

                // Decode a first chunk here, so a file that isn't audio fails now
                if (!ch.DecodeChunk(new float[ChunkFrames * ch.Chans]))
                {
                    ch._source.Dispose();
                    return null;
                }
            }
            catch
            {
                if (ch._source != null)
                    ch._source.Dispose();
                return null;
            }

            // The rest decodes in the background (a 3-minute mp3 takes a few seconds on Mono)
            Thread t = new Thread(ch.DecodeRest);
            t.IsBackground = true;
            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
            return ch;
        }

        private static bool IsOgg(byte[] b, int o, int n)
        {
            return n >= 4 && b[o] == 'O' && b[o + 1] == 'g' && b[o + 2] == 'g' && b[o + 3] == 'S';
        }

        // By extension, else by an ID3 tag or a frame sync at the start
        private static bool IsMpeg(byte[] b, int o, int n, string ext)
        {
            ext = (ext ?? "").ToLowerInvariant();
            if (ext == ".mp3" || ext == ".mp2" || ext == ".mp1")
                return true;
            if (n >= 3 && b[o] == 'I' && b[o + 1] == 'D' && b[o + 2] == '3')
                return true;
            return n >= 2 && b[o] == 0xFF && (b[o + 1] & 0xE0) == 0xE0;
        }

        // Decodes one chunk into the sample buffer; false at the end of the audio.
        private bool DecodeChunk(float[] chunk)
        {
            int n = _read(chunk, 0, chunk.Length);
            if (n <= 0)
                return false;
            lock (_lock)
            {
                if (_freed)
                    return false;
                if (_filled + n > _data.Length)
                    Array.Resize(ref _data, (int)Math.Max(_data.Length * 2L, _filled + n));
                Array.Copy(chunk, 0, _data, _filled, n);
                _filled += n;
                if (_filled * 4 > _length)
                    _length = _filled * 4;
            }
            return true;
        }

        private void DecodeRest()
        {
            float[] chunk = new float[ChunkFrames * Chans];
            try
            {
                while (!_freed && DecodeChunk(chunk))
                {
                }
            }
            catch
            {
                // A damaged tail ends the stream where decoding stopped
            }
            lock (_lock)
            {
                if (!_freed)
                {
                    long len = _filled - _filled % Chans;
                    _length = len * 4;
                    if (_basePos > _length)
                        _basePos = _length;
                }
            }
            _source.Dispose();
        }

        public void Free()
        {
            lock (_lock)
            {
                _freed = true;
                _playing = false;
                _data = new float[0];
                _filled = 0;
            }
        }

        public long Length
        {
            get
            {
                lock (_lock)
                    return _length;
            }
        }

        public long Position
        {
            get
            {
                lock (_lock)
                    return CurrentPosition();
            }
        }

        // Caller holds _lock
        private long CurrentPosition()
        {
            // The position is wall-clock time since the last play, seek or resume, turned into
            // whole frames, where BASS follows what the output device has played; at the decoded
            // length it stops growing but the channel stays playing instead of ending.
            long pos = _basePos;
            if (_playing && !Bass.OutputPaused)
            {
                double secs = (double)(Stopwatch.GetTimestamp() - _startTicks) / Stopwatch.Frequency;
                pos += (long)(secs * Rate) * BlockAlign;
            }
            return Math.Min(pos, _length - _length % BlockAlign);
        }

        public void SetPosition(long pos)
        {
            lock (_lock)
            {
                pos = Math.Max(0, Math.Min(pos, _length));
                _basePos = pos - pos % BlockAlign;
                _startTicks = Stopwatch.GetTimestamp();
            }
        }

        public void Play(bool restart)
        {
            bool first;
            lock (_lock)
            {
                if (restart)
                    _basePos = 0;
                else
                    _basePos = CurrentPosition();
                _startTicks = Stopwatch.GetTimestamp();
                _playing = true;
                first = !_started;
                _started = true;
            }
            // Prints a line to the console on the first play, which BASS does not do.
            if (first)
                Console.WriteLine("BASS stand-in: playing {0} ({1:F1} s)", Name, Bytes2Seconds(Length));
        }

        public void Stop()
        {
            lock (_lock)
            {
                _basePos = CurrentPosition();
                _playing = false;
            }
        }

        // Folds the running time into the position (before the output pauses)
        // or restarts the clock (after it resumes).
        public void Hold()
        {
            lock (_lock)
            {
                _basePos = CurrentPosition();
                _startTicks = Stopwatch.GetTimestamp();
            }
        }

        public void Resume()
        {
            lock (_lock)
                _startTicks = Stopwatch.GetTimestamp();
        }

        public float Bytes2Seconds(long bytes)
        {
            return (float)((double)bytes / ((double)Rate * BlockAlign));
        }

        // Mono mix of n frames from the current position; zeros past what is decoded.
        public float[] MonoFrames(int n)
        {
            float[] mono = new float[n];
            lock (_lock)
            {
                long start = CurrentPosition() / BlockAlign * Chans;
                for (int i = 0; i < n; i++)
                {
                    long at = start + (long)i * Chans;
                    if (at + Chans > _filled)
                        break;
                    float sum = 0f;
                    for (int c = 0; c < Chans; c++)
                        sum += _data[at + c];
                    mono[i] = sum / Chans;
                }
            }
            return mono;
        }
    }
}
