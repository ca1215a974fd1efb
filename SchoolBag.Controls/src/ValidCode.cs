/*
 * Generates a random verification code once per instance and renders it on demand as a PNG in a
 * memory stream. The constructor picks each character from the alphabet above.
 * CreateCheckCodeImage draws twelve silver noise lines, then each character at a small random
 * height, then 60 randomly coloured pixels and a border. Both methods lock the one static Random,
 * so instances made on several threads take turns drawing from it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SchoolBag.Controls
{
    /// <summary>
    /// 验证码：构造时随机生成 length 位的 CheckCode，CreateCheckCodeImage 画出带干扰线的图片（PNG 流）
    /// </summary>
    public class ValidCode
    {
        // 去掉了容易混淆的 0/O、1/I/L
        private const string Chars = "23456789ABCDEFGHJKMNPQRSTUVWXYZ";
        /// <summary>
        /// Static and shared, so codes made in quick succession do not share a time-based seed;
        /// every use locks it because Random is not thread-safe.
        /// </summary>
        private static readonly Random random = new Random();

        public string CheckCode { get; private set; }

        public ValidCode(int length)
        {
            char[] code = new char[length];
            lock (random)
                for (int i = 0; i < length; i++)
                    code[i] = Chars[random.Next(Chars.Length)];
            CheckCode = new string(code);
        }

        public Stream CreateCheckCodeImage()
        {
            // Each character gets an 18-pixel cell plus a 5-pixel margin on each side: a
            // 4-character code gives 4*18+10 = 82 pixels wide.
            int width = CheckCode.Length * 18 + 10, height = 30;
            MemoryStream ms = new MemoryStream();
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font("Arial", 14, FontStyle.Bold | FontStyle.Italic))
            {
                g.Clear(Color.White);
                lock (random)
                {
                    for (int i = 0; i < 12; i++)
                        g.DrawLine(Pens.Silver, random.Next(width), random.Next(height), random.Next(width), random.Next(height));
                    for (int i = 0; i < CheckCode.Length; i++)
                        g.DrawString(CheckCode[i].ToString(), font, Brushes.DarkBlue, 5 + i * 18, random.Next(0, 6));
                    for (int i = 0; i < 60; i++)
                        image.SetPixel(random.Next(width), random.Next(height), Color.FromArgb(random.Next()));
                }
                g.DrawRectangle(Pens.Silver, 0, 0, width - 1, height - 1);
                image.Save(ms, ImageFormat.Png);
            }
            // Rewinds so the caller reads the PNG from the start; the stream is returned open, and
            // the caller disposes it.
            ms.Position = 0;
            return ms;
        }
    }
}
