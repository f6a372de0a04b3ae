using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Privifen.CommLib.StatsInterface
{
    /// <summary>
    /// StatsInterface receives a file stored on the local computer containing a player roster.  
    /// This requirement is accomplished using a tab-delimited text file called Roster.txt containing player name and number.  
    /// Following, is an example of the Roster.txt contents:
    /// 
    /// 1       Bryant          QB
    /// 2       Salazar         RB
    /// 10      Thompson        WR
    /// 11      Smith           CB
    /// 21      Jones           WR
    /// 50      Cranston        DT
    /// 75      Sellers         DE
    /// 87      Livingston      TE
    /// 99      Sanchez         K
    /// </summary>
    public class RosterFile
    {
        public IReadOnlyList<Player> Roster { get { return _roster; } }
        readonly List<Player> _roster = new List<Player>();

        /// <summary>
        /// Load the roster file
        /// </summary>
        /// <param name="filename">Name of file to be loaded</param>
        /// <returns>Return false on error loading file</returns>
        public bool Load(string filename)
        {
            // File.ReadAllLines throws if the file is missing; only an empty file returns false.
            var lines = File.ReadAllLines(filename);
            if (lines == null || lines.Length < 1)
            {
                return false;
            }

            // The file has no header, as in the example above: every line may be a player.
            foreach(var line in lines)
            {
                var items = line.Split('\t');
                // Lines with fewer than two tab-separated fields, such as blank lines, are
                // skipped.
                if(items != null && items.Length >= 2)
                {
                    var player = new Player
                    {
                        Number = items[0],
                        LastName = items[1]
                    };

                    if(items.Length > 2)
                    {
                        player.Position = items[2];
                    }

                    // Players are appended to the current list, so calling Load again adds
                    // duplicates.
                    _roster.Add(player);
                }
            }

            return true;
        }
    }

    public class Player
    {
        public string Number { get; set; } = string.Empty;
        public string LastName { get; set; } = string.Empty;
        public string Position { get; set; } = string.Empty;
    }
}
