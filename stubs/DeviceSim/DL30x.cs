// Part of the device stand-in for the RS-485 I/O modules: the settings of a DL-30x data
// logger (a module whose ID starts with "DL"): buzzer seconds, auto baseline, backlight and
// a clock that the host sets and that runs with SimClock. Its AI channels are ch0 CO2 (or
// CO) ppm, ch1 humidity %, ch2/ch3 temperature C/F, ch4/ch5 dew point C/F; the humidity
// offset is the temperature offset of channel 1, the temperature offset that of channels
// 2 and 4 (x 9/5 on channels 3 and 5). Commands: Dcon.cs ~AAN/Q/L/G/F/A, ModbusRtu.cs 0x46
// 42..4D (our own choice, as in LANNOTRA's AIDL30x.cs).
//
// Data file keys: buzzer (seconds 0..251, decimal; default 0), baseline (0/1; default 0),
// backlight (0..255, decimal; default 128).
using System;

namespace DeviceSim
{
    internal class Dl30xState
    {
        private readonly AnalogState a;
        public int Buzzer;
        public int AutoBaseline;
        public int BackLight;
        private DateTime clockSet;   // clock at clockAt
        private long clockAt;        // SimClock.Ms when set

        public Dl30xState(Module m, AnalogState a)
        {
            this.a = a;
            Buzzer = m.GetInt("buzzer", 0);
            AutoBaseline = m.GetInt("baseline", 0);
            BackLight = m.GetInt("backlight", 128);
            DateTime now = DateTime.Now;
            SetClock(new DateTime(2000 + now.Year % 100, now.Month, now.Day, now.Hour, now.Minute, now.Second));
        }

        public DateTime Clock { get { return clockSet.AddMilliseconds(SimClock.Ms - clockAt); } }

        public void SetClock(DateTime t)
        {
            clockSet = t;
            clockAt = SimClock.Ms;
        }

        /// <summary>A clock from year 0..99 (from 2000), month, day, hour, minute, second;
        /// false when it is not a date.</summary>
        public bool SetClock(int[] v)
        {
            if (v[0] > 99 || v[1] < 1 || v[1] > 12 || v[2] < 1 || v[2] > DateTime.DaysInMonth(2000 + v[0], v[1])
                || v[3] > 23 || v[4] > 59 || v[5] > 59)
                return false;
            SetClock(new DateTime(2000 + v[0], v[1], v[2], v[3], v[4], v[5]));
            return true;
        }

        /// <summary>Year 0..99, month, day, hour, minute, second now.</summary>
        public int[] ClockFields()
        {
            DateTime t = Clock;
            return new[] { t.Year % 100, t.Month, t.Day, t.Hour, t.Minute, t.Second };
        }

        public double HumidityOffset { get { return a.TempOffset(1); } }
        public double TemperatureOffset { get { return a.TempOffset(2); } }

        public void SetHumidityOffset(double v)
        {
            a.SetTempOffset(1, v);
        }

        public void SetTemperatureOffset(double v)
        {
            for (int ch = 2; ch <= 5 && ch < a.AiBase; ch++)
                a.SetTempOffset(ch, ch % 2 == 1 ? v * 9 / 5 : v);
        }
    }
}
