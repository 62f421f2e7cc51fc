// Stand-in for the resistance tester (a device, not rebuilt). It reads the program's frames
// (AB code value [unit] AF) on standard input and answers on standard output; tester.sh puts it
// behind a pseudo-terminal made by socat. Settings and switches are kept as they are sent, Init
// answers them back, Single answers the next reading given on the command line (in ohms).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

class Tester
{
    const byte Header = 0xAB, Endian = 0xAF, Dot = 0x2E, Minus = 0x2D;
    const byte Init = 0xAD, Single = 0x9D, Status = 0xAC, Ohm = 0xA1;
    const byte ResistanceMax = 0xEA, ResistanceMin = 0xEB, Norminal = 0xEC, PercentageMax = 0xED, PercentageMin = 0xEF;

    // Value bytes, followed by the unit byte for the three resistance settings.
    static readonly Dictionary<byte, byte[]> Settings = new Dictionary<byte, byte[]>
    {
        [ResistanceMax] = Pack(10m).Append(Ohm).ToArray(),
        [ResistanceMin] = Pack(1m).Append(Ohm).ToArray(),
        [Norminal] = Pack(5m).Append(Ohm).ToArray(),
        [PercentageMax] = Pack(5m),
        [PercentageMin] = Pack(5m),
    };

    // Clear, FenXuan, XunXiang, display, speed, way, trigger: the order of the status frame.
    static readonly byte[] SwitchCodes = { 0xD9, 0xDA, 0xDB, 0xDF, 0xDE, 0xDD, 0xDC };
    static readonly Dictionary<byte, byte> Switches = SwitchCodes.ToDictionary(c => c, c => (byte)0x55);

    static void Main(string[] args)
    {
        var readings = args.Select(a => decimal.Parse(a, CultureInfo.InvariantCulture)).DefaultIfEmpty(5m).ToList();
        var next = 0;
        var input = Console.OpenStandardInput();
        var output = Console.OpenStandardOutput();
        var frame = new List<byte>();
        int b;
        while ((b = input.ReadByte()) != -1)
        {
            if (frame.Count == 0 && b != Header) continue;
            frame.Add((byte)b);
            if (b != Endian) continue;
            var code = frame.Count > 2 ? frame[1] : Endian;
            var body = frame.Skip(2).Take(frame.Count - 3).ToArray();
            frame.Clear();
            var answer = new List<byte>();
            if (Settings.ContainsKey(code)) Settings[code] = body;
            else if (Switches.ContainsKey(code) && body.Length == 1) Switches[code] = body[0];
            else if (code == Init)
            {
                foreach (var setting in Settings) answer.AddRange(Frame(setting.Key, setting.Value));
                answer.AddRange(Frame(Status, SwitchCodes.Select(c => Switches[c]).ToArray()));
            }
            else if (code == Single)
            {
                var reading = readings[next++ % readings.Count];
                byte result = reading > Ohms(Settings[ResistanceMax]) ? (byte)0xB0
                    : reading < Ohms(Settings[ResistanceMin]) ? (byte)0xB2 : (byte)0xB1;
                answer.Add(Header);
                answer.AddRange(Pack(reading));
                answer.AddRange(new byte[] { Ohm, result, 0xC0, Endian });
            }
            output.Write(answer.ToArray(), 0, answer.Count);
            output.Flush();
        }
    }

    static byte[] Frame(byte code, byte[] body)
    {
        return new[] { Header, code }.Concat(body).Append(Endian).ToArray();
    }

    // Six characters: digits as 0-9, the point as 2E, the sign as 2D.
    static byte[] Pack(decimal value)
    {
        var text = value.ToString(CultureInfo.InvariantCulture);
        if (!text.Contains('.')) text += ".";
        text = (text + "000000").Substring(0, 6);
        return text.Select(c => c == '.' ? Dot : c == '-' ? Minus : (byte)(c - '0')).ToArray();
    }

    // A resistance setting in ohms: value bytes, then the unit A0 mΩ, A1 Ω, A2 KΩ or A3 MΩ.
    static decimal Ohms(byte[] setting)
    {
        var text = new string(setting.Take(setting.Length - 1)
            .Select(x => x == Dot ? '.' : x == Minus ? '-' : (char)('0' + x)).ToArray());
        var factor = new[] { 0.001m, 1m, 1000m, 1000000m }[setting.Last() - 0xA0];
        return decimal.Parse(text, CultureInfo.InvariantCulture) * factor;
    }
}
