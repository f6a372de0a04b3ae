/*
 * Carries settings for team-name rendering. Each name's alignment defaults to Center, and
 * MdpDriverData centres any value other than Left or Right. The widths fall back to 48 and 32 when
 * unset or not positive, and MdpDriverData doubles them to size team-name buffers.
 */
namespace Privifen.CommLib.MDP
{
    public class MdpOptions
    {
        private int _teamNameWidth;
        private int _teamShortNameWidth;

        public HorizontalAlignment HomeNameAlignment { get; set; } = HorizontalAlignment.Center;
        public HorizontalAlignment GuestNameAlignment { get; set; } = HorizontalAlignment.Center;
        public HorizontalAlignment HomeShortNameAlignment { get; set; } = HorizontalAlignment.Center;
        public HorizontalAlignment GuestShortNameAlignment { get; set; } = HorizontalAlignment.Center;

        public int TeamNameWidth
        {
            get { return _teamNameWidth <= 0 ? 48 : _teamNameWidth; }
            set { _teamNameWidth = value; }
        }

        public int TeamShortNameWidth
        {
            get { return _teamShortNameWidth <= 0 ? 32 : _teamShortNameWidth; }
            set { _teamShortNameWidth = value; }
        }

        /// <summary>
        /// True selects OneLine24 and TwoLine40 for the home name; false selects OneLine16 and
        /// TwoLine32.
        /// </summary>
        public bool HomeNameBold
        {
            get; set;
        }

        public bool GuestNameBold
        {
            get; set;
        }

        public bool HomeShortNameBold
        {
            get; set;
        }

        public bool GuestShortNameBold
        {
            get; set;
        }

        public int SportCode
        {
            get;
            set;
        }

        public string ModelNumber
        {
            get;
            set;
        } = "5000";

        public string Version
        {
            get;
            set;
        } = "000";
    }
}
