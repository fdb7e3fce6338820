using System.Collections.Generic;
using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// Location lists stay null unless assigned; ItemGenerator treats a null list as nothing to
	/// generate.
	/// </summary>
	public class Level
	{
		public Level () {
			// musicIndex defaults to -1, not 0; every other member keeps its type default.
			this.musicIndex = -1;
		}

		// collisions
		public List<ItemLocation> HoleLocations { get; set;}
		public List<ItemLocation> RockLocations { get; set;}
		public List<ItemLocation> MineLocations { get; set;}
		// not collisions
		public List<ItemLocation> TankLocations { get; set;}
		// just decorations
		public List<ItemLocation> TutorialLocations { get; set;}
		// dynamic obstacles
		public List<ItemLocation> UfoLocations { get; set;}
		// shoots on contact, then drives off into the distance
		public List<ItemLocation> HovercarLocations { get; set;}
		// appears on left side of sceen every x seconds, rolls to right forever.
		public List<ItemLocation> BoulderLocations { get; set;}
		// appears randomly in the distance, aimed at the main character.
		public List<ItemLocation> MeteorLocations { get; set;}
		// variety of holes, one of these monsters pops out.
		public List<ItemLocation> MonsterInHoleLocations { get; set;}

		// in number of tiles, roughly
		public int minNumTiles { get; set;}

		public string name { get; set;}

		public int numTilesInLevel { get; set;}

		// if i make a floating island sort of level, this will be used
		public List<ItemLocation> PlatformLocations { get; set;}

		public int musicIndex { get; set;}

		public bool breakAfterComplete { get; set; }

		public int bgPrefabType { get; set; }

		public bool isEnd { get; set; }
		public bool isEndGame { get; set; }

		/// <summary>
		/// A substage ends at a break point or at the level end.
		/// </summary>
		public bool isSubstageEnd() {
			return this.breakAfterComplete || isEnd;
		}
	}
}
