/*
 * Holds the settings object graph that is persisted as a whole: an AppConfig root owning one
 * ComConfig. Both types are marked serializable so a binary formatter can write and read them.
 * ComConfig keeps seven single-byte options and five value/unit pairs, with the values as strings
 * and the units as bytes. Its constructor gives every member a fixed default, so a fresh config
 * has no null strings.
 */
using System;

namespace sollazo.Helpers
{
    [Serializable]
    public class AppConfig
    {
        public AppConfig()
        {
            // Created here so Com is non-null on every new AppConfig, including default instances
            // made when no saved file can be read.
            Com = new ComConfig();
        }

        public ComConfig Com { get; set; }

    }

    [Serializable]
    public class ComConfig
    {
        public ComConfig()
        {
            Clear=0x55;
            FenXuan=0x55;
            XunXiang=0x55;
            Display=0x55;
            Speed = 0x55;
            Way=0x55;
            Trigger=0x55;
            DirectReadMax_Value = "";
            DirectReadMax_Unit = 0xff;
            DirectReadMin_Value = "";
            DirectReadMin_Unit = 0xff;
            PercentageMax_Value = "";
            PercentageMax_Unit = 0xff;
            PercentageMin_Value = "";
            PercentageMin_Unit= 0xff;
            Norminal_Value = "";
            Norminal_Unit= 0xff;
        }

        public byte Clear { get; set; }
        public byte FenXuan { get; set; }
        public byte XunXiang { get; set; }
        public byte Display { get; set; }
        public byte Speed { get; set; }
        public byte Way { get; set; }
        public byte Trigger { get; set; }



        public string DirectReadMax_Value { get; set; }
        public byte DirectReadMax_Unit { get; set; }

        public string DirectReadMin_Value { get; set; }
        public byte DirectReadMin_Unit { get; set; }

        public string PercentageMax_Value { get; set; }
        public byte PercentageMax_Unit { get; set; }

        public string PercentageMin_Value { get; set; }
        public byte PercentageMin_Unit { get; set; }

        public string Norminal_Value { get; set; }
        public byte Norminal_Unit { get; set; }
    }
}
