// Stand-in for Microsoft.Phone.Shell's tiles: ShellTile.Create adds to ActiveTiles, kept under PHONE_HOME, and reports the tile to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Phone.Shell
{
    public class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
    }

    public class ShellTile
    {
        /// <summary>The tiles pinned on Start, kept under PHONE_HOME as their navigation URIs, one a line.</summary>
        private static string PinnedFile
        {
            get { return StandIn.PathIn("", "tiles.txt"); }
        }

        private static List<string> Pinned()
        {
            return File.Exists(PinnedFile) ? File.ReadAllLines(PinnedFile).ToList() : new List<string>();
        }

        /// <summary>The app's own tile first, then the tiles created.</summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return new[] { "/" }.Concat(Pinned()).Select(u => new ShellTile { NavigationUri = new Uri(u, UriKind.Relative) }).ToList(); }
        }

        public Uri NavigationUri { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            File.AppendAllLines(PinnedFile, new[] { navigationUri.ToString() });
            StandardTileData d = initialData as StandardTileData ?? new StandardTileData { Title = initialData.Title };
            StandIn.Report("tile: " + navigationUri + " BackgroundImage=" + d.BackgroundImage + " Title=" + d.Title
                + " BackTitle=" + d.BackTitle + " BackContent=" + d.BackContent);
        }

        /// <summary>The user unpins the tile from Start (the host's unpin).</summary>
        internal static void Unpin(string navigationUri)
        {
            List<string> pinned = Pinned();
            if (!pinned.Remove(navigationUri)) throw new ArgumentException("no tile " + navigationUri);
            File.WriteAllLines(PinnedFile, pinned);
        }
    }
}
