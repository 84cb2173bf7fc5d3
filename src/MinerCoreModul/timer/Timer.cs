/*
 * Tracks elapsed game time as an absolute millisecond count written into Time, with an optional
 * limit that Start takes in seconds. Each write adds the difference to a running sum. Once that
 * sum reaches 1000, the timer broadcasts a TimerTickEvent through the MVVM Light messenger,
 * flagging a warning when a limit exists and less than TimeWarringSeconds remain. Reaching the
 * limit clamps the time, pauses the timer and raises OnTimerComplete, and writes to Time are
 * ignored while paused.
 */
using System.Threading;

namespace MinerCoreModul.timer
{
    public delegate void OnTimerComplete(Timer sender);
    public delegate void OnTimerTick(Timer sender, bool warring);

    public class TimerTickEvent : Arkadium.Core.IMessage
    {
        public bool Warring = false;
    }

    public class Timer
    {
        public event OnTimerComplete OnTimerComplete
        {
            add { onTimerComplete += value; }
            remove { onTimerComplete -= value; }
        }

        protected OnTimerComplete onTimerComplete;
        private int _time;

        private int _eplasedSum = 0;

        public bool Running { get; set; }

        public void Start(int timeLimit = 0)
        {
            // Converts seconds to milliseconds: Start(90) sets a 90000 limit, and 0 means no
            // limit. _time is not reset here, so call Reset or SetStartTime first to begin from a
            // known value.
            TimeLimit = timeLimit * 1000;
            _eplasedSum = 0;
            Running = true;
            Pause = false;
        }

        public void Stop()
        {
            Running = false;
            _eplasedSum = 0;
            Pause = true;
        }

        public void Reset()
        {
            TimeLimit = 0;
            _time = 0;
            _eplasedSum = 0;
        }

        public int TimeWarringSeconds { get; set; }

        public Timer()
        {
            TimeWarringSeconds = 10000;  // 10 seconds
        }

        private bool _pause = false;

        public bool Pause
        {
            get { return _pause; }
            set
            {
                _pause = value;
            }
        }

        public void SetStartTime(int value)
        {
            _time = value;
        }

        /// <summary>
        /// Subtracts directly, bypassing Pause and the limit check, and always sends a tick so
        /// listeners update at once. A result below zero is clamped to 0.
        /// </summary>
        public void CutTime(int value)
        {
            _time -= value;

            //set timer to zero if time cut further zero
            if (Time < 0)
            {
                _time = 0;
                _eplasedSum = 0;
            }

            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TimerTickEvent>(new TimerTickEvent { Warring = TimeLimit != 0 ? TimeLeft < TimeWarringSeconds : false });
        }

        public int Time
        {
            get { return _time; }
            set
            {
                if (!Pause)
                {
                    // For example, Time moving from 1500 to 2100 adds 600 to the sum. When a later
                    // write pushes the sum to 1000 or more, a tick is sent and the sum restarts at
                    // 0, dropping any excess.
                    _eplasedSum += (value - _time);
                    _time = value;
                    if (_eplasedSum >= 1000)
                    {
                        _eplasedSum = 0;
                        GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<TimerTickEvent>(new TimerTickEvent { Warring = TimeLimit != 0 ? TimeLeft < TimeWarringSeconds : false });
                    }

                    if ((TimeLimit > 0) && (_time >= TimeLimit))
                    {
                        Pause = true;
                        _time = TimeLimit;
                        if (onTimerComplete != null)
                        {
                            onTimerComplete(this);
                        }
                    }
                }
            }
        }

        public int TimeLeft
        {
            get
            {
                // Without a limit this returns elapsed time, not remaining time, so a warning is
                // never flagged in that case.
                if (TimeLimit <= 0) { return _time; }
                return TimeLimit - _time;
            }
        }

        public int TimeSpend
        {
            get
            {
                return _time;
            }
        }

        public int TimeLimit { get; set; }

    }
}
