// Stand-in for the OpenCV for Unity plug-in: RGBA image matrices, texture copying and a Motion-JPEG AVI writer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using StbImageWriteSharp;
using UnityEngine;

namespace OpenCVForUnity
{
    public class Size
    {
        public double width;
        public double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class CvType
    {
        public const int CV_8UC4 = 24;
    }

    /// <summary>A rows × cols image of 4-byte pixels (only CV_8UC4), top row first.</summary>
    public class Mat
    {
        internal readonly int rows;
        internal readonly int cols;
        internal readonly byte[] data;

        public Mat(int rows, int cols, int type)
        {
            if (type != CvType.CV_8UC4)
            {
                throw new NotSupportedException("Mat: only CV_8UC4 is supported");
            }
            if (rows < 0 || cols < 0)
            {
                throw new ArgumentOutOfRangeException(rows < 0 ? "rows" : "cols");
            }
            this.rows = rows;
            this.cols = cols;
            data = new byte[rows * cols * 4];
        }

        /// <summary>The pixels are managed memory here; there is nothing native to free.</summary>
        public void Dispose() { }
    }

    public static class Utils
    {
        /// <summary>Copies the texture's RGBA pixels into mat, top row first. Sizes must match.</summary>
        public static void texture2DToMat(Texture2D texture, Mat mat)
        {
            if (texture.width != mat.cols || texture.height != mat.rows)
            {
                throw new ArgumentException("texture2DToMat: texture is " + texture.width + "x" + texture.height
                    + " but mat is " + mat.cols + "x" + mat.rows);
            }
            int row = mat.cols * 4;
            for (int y = 0; y < mat.rows; y++)
            {
                Buffer.BlockCopy(texture.data, (mat.rows - 1 - y) * row, mat.data, y * row, row);
            }
        }
    }

    /// <summary>
    /// Writes an MJPG AVI: frames go to the file as JPEG chunks when written; the index, sizes and
    /// counts are completed by release(). A frame whose size differs from frameSize is written as it is.
    /// </summary>
    public class VideoWriter
    {
        const int Quality = 90;

        FileStream stream;
        BinaryWriter writer;
        readonly List<uint[]> index = new List<uint[]>();
        uint largestChunk;
        long riffSizeAt, avihFramesAt, avihBufferAt, strhLengthAt, strhBufferAt, moviSizeAt, moviAt;

        public VideoWriter(string path, int fourcc, double fps, Size frameSize)
        {
            if (fourcc != VideoWriter.fourcc('M', 'J', 'P', 'G'))
            {
                throw new NotSupportedException("VideoWriter: only MJPG is supported");
            }
            if (!(fps > 0))
            {
                throw new ArgumentOutOfRangeException("fps");
            }
            uint width = (uint)frameSize.width, height = (uint)frameSize.height;
            stream = new FileStream(path, FileMode.Create, FileAccess.Write);
            writer = new BinaryWriter(stream);

            riffSizeAt = Begin("RIFF", "AVI ");
            long hdrl = Begin("LIST", "hdrl");

            // avih: microseconds per frame, max bytes per second, padding, flags (AVIF_HASINDEX),
            // total frames, initial frames, streams, suggested buffer size, width, height, reserved.
            Chunk("avih", 56);
            U32((uint)Math.Round(1000000 / fps), 0, 0, 0x10);
            avihFramesAt = stream.Position;
            U32(0, 0, 1);
            avihBufferAt = stream.Position;
            U32(0, width, height, 0, 0, 0, 0);

            // strh: type, handler, flags, priority and language, initial frames, scale, rate, start,
            // length, suggested buffer size, quality (default), sample size, frame rectangle.
            long strl = Begin("LIST", "strl");
            Chunk("strh", 56);
            FourCC("vids");
            FourCC("MJPG");
            U32(0, 0, 0, 1, (uint)Math.Round(fps), 0);
            strhLengthAt = stream.Position;
            U32(0);
            strhBufferAt = stream.Position;
            U32(0, uint.MaxValue, 0, 0, width | height << 16);

            // strf, a BITMAPINFOHEADER: size, width, height, planes and bit count (1, 24), compression,
            // image size, pixels per metre x and y, colours used, colours important.
            Chunk("strf", 40);
            U32(40, width, height, 1 | 24 << 16);
            FourCC("MJPG");
            U32(width * height * 3, 0, 0, 0, 0);
            End(strl);
            End(hdrl);

            moviSizeAt = Begin("LIST", "movi");
            moviAt = moviSizeAt + 4;
        }

        public static int fourcc(char c1, char c2, char c3, char c4)
        {
            return (c1 & 0xFF) | (c2 & 0xFF) << 8 | (c3 & 0xFF) << 16 | (c4 & 0xFF) << 24;
        }

        /// <summary>Appends the frame as one JPEG '00dc' chunk.</summary>
        public void write(Mat frame)
        {
            if (stream == null)
            {
                throw new InvalidOperationException("VideoWriter: write after release");
            }
            byte[] jpeg;
            using (var memory = new MemoryStream())
            {
                new ImageWriter().WriteJpg(frame.data, frame.cols, frame.rows, ColorComponents.RedGreenBlueAlpha, memory, Quality);
                jpeg = memory.ToArray();
            }
            index.Add(new[] { (uint)(stream.Position - moviAt), (uint)jpeg.Length });
            largestChunk = Math.Max(largestChunk, (uint)jpeg.Length);
            Chunk("00dc", jpeg.Length);
            writer.Write(jpeg);
            if (jpeg.Length % 2 == 1)
            {
                writer.Write((byte)0);
            }
        }

        /// <summary>Writes the index, fills in sizes and frame counts, and closes the file. Safe to call twice.</summary>
        public void release()
        {
            if (stream == null)
            {
                return;
            }
            End(moviSizeAt);
            Chunk("idx1", index.Count * 16);
            foreach (uint[] entry in index)
            {
                FourCC("00dc");
                U32(0x10, entry[0], entry[1]); // AVIIF_KEYFRAME, offset from 'movi', size
            }
            End(riffSizeAt);
            Patch(avihFramesAt, (uint)index.Count);
            Patch(strhLengthAt, (uint)index.Count);
            Patch(avihBufferAt, largestChunk);
            Patch(strhBufferAt, largestChunk);
            writer.Dispose();
            stream = null;
            writer = null;
        }

        void FourCC(string code)
        {
            writer.Write(Encoding.ASCII.GetBytes(code));
        }

        void U32(params uint[] values)
        {
            foreach (uint value in values)
            {
                writer.Write(value);
            }
        }

        void Chunk(string id, int size)
        {
            FourCC(id);
            writer.Write((uint)size);
        }

        /// <summary>Starts a RIFF or LIST and returns where its size goes.</summary>
        long Begin(string id, string type)
        {
            FourCC(id);
            long sizeAt = stream.Position;
            writer.Write(0u);
            FourCC(type);
            return sizeAt;
        }

        /// <summary>Sets the size of the RIFF or LIST begun at sizeAt to reach the current end.</summary>
        void End(long sizeAt)
        {
            Patch(sizeAt, (uint)(stream.Position - sizeAt - 4));
        }

        void Patch(long at, uint value)
        {
            long end = stream.Position;
            stream.Position = at;
            writer.Write(value);
            stream.Position = end;
        }
    }
}
