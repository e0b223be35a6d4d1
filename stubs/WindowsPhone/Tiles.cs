// Stand-in for Microsoft.Phone.Shell's tiles: ShellTile.Create adds to ActiveTiles and reports the tile to the host.
using System;
using System.Collections.Generic;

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
        private static readonly List<ShellTile> tiles = new List<ShellTile> { new ShellTile { NavigationUri = new Uri("/", UriKind.Relative) } };

        /// <summary>The app's own tile first, then the tiles created.</summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return tiles; }
        }

        public Uri NavigationUri { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            tiles.Add(new ShellTile { NavigationUri = navigationUri });
            StandardTileData d = initialData as StandardTileData ?? new StandardTileData { Title = initialData.Title };
            StandIn.Report("tile: " + navigationUri + " BackgroundImage=" + d.BackgroundImage + " Title=" + d.Title
                + " BackTitle=" + d.BackTitle + " BackContent=" + d.BackContent);
        }
    }
}
