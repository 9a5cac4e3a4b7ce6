/*
 * A countdown fixed at construction from DateTime.Now and read on demand, with no timer or events.
 */
using System;

namespace ZGC.Business.Core.Helper
{
    // 倒计时：从创建时起计 seconds 秒
    public class TimeWatch
    {
        private readonly DateTime _End;

        public TimeWatch(int seconds)
        {
            _End = DateTime.Now.AddSeconds(seconds);
        }

        public int RemainSecond
        {
            // Ceiling reports 1 while any fraction remains (0.2 s left gives 1), and Max clamps
            // past-due values to 0, so IsTimeOut turns true only once the end is reached.
            get { return Math.Max(0, (int)Math.Ceiling((_End - DateTime.Now).TotalSeconds)); }
        }

        public bool IsTimeOut()
        {
            return RemainSecond == 0;
        }
    }
}
