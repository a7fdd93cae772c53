/*
 * Lists servers and presents each one as a three-column row of name, address and a zone map, while
 * also acting as an IZoneList for zone screens. Zones holds the hardware type at each zone
 * position. The static GetZones turns such an array into the positions that hold sprinklers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quadarix.Mobile.ViewModels
{
    public class ServersViewModel
    {
        public ServersViewModel()
        {
            Servers = new List<Server>();
        }
        public List<Server> Servers { get; set; }
    }

    public class Server : IZoneList, IThreeColumnData
    {
        public int ServerId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public Zone[] Zones { get; set; }
        public int MaxZones { get; set; }
        public int Flow { get; set; }
        public SensorOption SensorOption { get; set; }
        public bool IsError { get; set; }

        public string Left
        {
            get
            {
                return Name;
            }
        }

        public string Middle
        {
            get
            {
                return Address;
            }
        }

        /// <summary>
        /// Reads every zone the server has. Each zone adds two characters, and unknown values add
        /// nothing.
        /// </summary>
        public string Right
        {
            get
            {
                if(Zones == null || Zones.Length == 0)
                {
                    return string.Empty;
                }
                // Example: zones {Sprinkler, None, Valve} give "S   V ", two characters each
                // including a trailing space.
                var builder = new StringBuilder();
                for(int i = 0; i < Zones.Length; ++i)
                {
                    if(Zones[i] == Zone.None)
                    {
                        builder.Append("  ");
                    }
                    else if(Zones[i] == Zone.Sprinkler)
                    {
                        builder.Append("S ");
                    }
                    else if(Zones[i] == Zone.Valve)
                    {
                        builder.Append("V ");
                    }
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Exposes SensorOption under the name IZoneList requires.
        /// </summary>
        public SensorOption Sensor
        {
            get
            {
                return this.SensorOption;
            }
        }

        /// <summary>
        /// Returns the enum name of each zone, e.g. "Sprinkler", or an empty array when there are
        /// no zones.
        /// </summary>
        public string[] GetEquallySpaced()
        {
            if (Zones == null || Zones.Length == 0)
            {
                return new string[] {};
            }
            return Zones.Select(i => i.ToString()).ToArray();
        }

        /// <summary>
        /// Returns the array itself, so changes made through it alter this server's Zones; it is
        /// null when Zones is unset.
        /// </summary>
        public Zone[] GetZones()
        {
            return Zones;
        }

        /// <summary>
        /// Collects the zero-based positions of Sprinkler entries, e.g. {Valve, Sprinkler, None,
        /// Sprinkler} gives [1, 3]. A null array throws.
        /// </summary>
        public static List<int> GetZones(Zone[] zones)
        {
            List<int> sprinklerZones = new List<int>();
            for (int i = 0; i < zones.Length; ++i)
            {
                if (zones[i] == Zone.Sprinkler)
                {
                    sprinklerZones.Add(i);
                }
            }
            return sprinklerZones;
        }
    }
}
