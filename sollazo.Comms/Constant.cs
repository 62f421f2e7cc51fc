/*
 * Byte values for the device's serial protocol: frame delimiters, command codes, unit bytes, the
 * character markers used inside numeric payloads, and the result and state bytes that a
 * measurement frame reports.
 */
using System;

namespace sollazo.Comms
{
    public class Constant
    {

        //包头
        public const byte Header = 0xAB; //171
        //包尾
        public const byte Endian = 0xAF;//175

        //设置比较电阻值上线
        public const byte ResistanceMax = 0xEA;//234
        //设置比较电阻值下线
        public const byte ResistanceMin = 0xEB;//235
        //设置标称电阻值
        public const byte Norminal = 0xEC;//236

        //设置百分比上限
        public const byte PercentageMax = 0xED;//237
        //设置百分比下限
        public const byte PercentageMin = 0xEF;//239
        //清空统计
        public const byte Clear = 0xD9;//217
        //分选开关
        public const byte FenXuan = 0xDA;//218
        //巡线开关
        public const byte XunXiang = 0xDB;//219
        //显示屏控制
        public const byte Display = 0xDF;//223
        //测试速度
        public const byte Speed = 0xDE;//222
        //测试方式
        public const byte Way = 0xDD;//221
        //触发方式
        public const byte Trigger = 0xDC;//220
        //单动测试
        public const byte Single = 0x9D;//157
        //初始化
        public const byte Init = 0xAD;//173
        //状态数据
        public const byte Status = 0xAC;//172




        /// <summary>
        /// On and off payload bytes for switch commands; SetSwitch passes whatever byte it is
        /// given.
        /// </summary>
        public const byte SwitchOn = 0x55;
        public const byte SwitchOff = 0x5A;




        //单位 毫欧
        public const byte MilliOhm = 0xA0; //160
        //单位 欧姆
        public const byte Ohm = 0xA1;//161
        //单位 千欧姆
        public const byte KOhm = 0xA2; //162
        //单位 兆欧姆
        public const byte MOhm = 0xA3; // 163


        //单位 百分比
        public const byte Percentage = 0xA4;

        /// <summary>
        /// Markers inside a numeric payload, decoded by CalcData as ' ', '.' and '-'. Neither these
        /// nor the digit bytes 0 to 9 equal any command code, which lets Com tell measurement
        /// frames from setting frames by their second byte.
        /// </summary>
        public const byte DataSpace = 0x20;
        public const byte DataDot = 0x2E;//46
        public const byte DataNegative = 0x2D;//45

        /// <summary>
        /// Overflow marker, shown as "U" by CalcData; its value 10 cannot be mistaken for a digit
        /// byte, since digits only run from 0 to 9.
        /// </summary>
        public const byte OverByte = 0x0A;//10





        


        //测试结果
        //超高
        public const byte Result_High = 0xB0;
        //测试通过
        public const byte Result_Pass = 0xB1;
        //超低
        public const byte Result_Low = 0xB2;
        //无数据
        public const byte Result_Null = 0xB4;


        //测试状态
        //直接测试
        public const byte State_DirectRead = 0xC0;
        //测试错误
        public const byte State_Error = 0xC1;
        //数据过大
        public const byte State_MaxOver = 0xC2;
        //数据过小
        public const byte State_MinOver = 0xC3;
        //百分比测试
        public const byte State_Percentage = 0xC4;
    }
}
