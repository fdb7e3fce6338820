/*
 * Builds the game's level data on first request from three text files, one per stage, and caches
 * the resulting list of stages. Each file is split into blocks at blank lines, and every block
 * that does not start with "#" becomes one Level. A block's first line is the level's name, and
 * each of its other lines places an item at a time. After parsing, a stage's levels are flagged
 * for start platform, end, breaks, background and music, and a level marked with a "--" prefix
 * drops the levels before it. The final level of the last stage is flagged as the end of the game.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace AssemblyCSharp
{
	public class Levels
	{
		public static List<List<Level>> getAllLevels() {
			if (levels == null) {
				createLevels();
			}
			return levels;
		}

		public static List<Level> getLevelOne() {
			if (levels == null) {
				createLevels();
			}

			return levels[0];
		}

		static List<List<Level>> levels;
		public Levels ()
		{
		}

		static void createLevels() {
			levels = new List<List<Level>>();
			for (int c = 1; c <= 3; c++) {
				levels.Add(loadLevel(c));
			}

			List<Level> lastStage = levels[levels.Count - 1];
			lastStage[lastStage.Count - 1].isEndGame = true;
		}

		/// <summary>
		/// These flags are computed on the full list before moveTestLevelFirst trims it. For
		/// example, with levels A, B, D and E, the background numbers are 0, 0, 0 and 1, because
		/// bgNum rises after D, which is a break. E is the last level, so it gets isEnd and its
		/// music index is left unset here.
		/// </summary>
		static void processLevel(List<Level> levels) {
			int bgNum = 0;
			int index = 0;
			foreach (Level level in levels) {
				if (index == 0) {
					level.PlatformLocations = new List<ItemLocation>();
					level.PlatformLocations.Add(new ItemLocation(0, 0));
				}

				if (index == levels.Count - 1) {
					level.isEnd = true;
				}

				if (shouldBreakAfterComplete(level)) {
					level.breakAfterComplete = true;
				}

				level.bgPrefabType = bgNum;
				if (!level.isEnd) {
					level.musicIndex = bgNum;
				}

				if (level.breakAfterComplete) {
					bgNum++;
				}

				index++;
			}
		}

		static bool shouldBreakAfterComplete(Level l) {
			// Contains is case-sensitive here, so only these capital letters count.
			return l.name.Contains("D") || l.name.Contains("I") || l.name.Contains("N") || l.name.Contains("S");
		}

		static List<Level> loadLevel(int levelNum) {
			string str = FileUtil.readFile("Levels/level" + levelNum);
			// The separator is two "\n" characters, so a block ends at the first empty line.
			string[] strList = str.Split(new string[] { "\n\n" }, StringSplitOptions.None);
			List<Level> returnList = new List<Level>();
			foreach (string s in strList) {
				if (s.StartsWith("#")) {
					//comment
				} else {
					returnList.Add(parseLetterGroup(s));
				}
			}
			processLevel(returnList);
			moveTestLevelFirst(returnList);
			return returnList;
		}


		/// <summary>
		/// The first level whose name starts with "--" loses that prefix and every level before it,
		/// so play begins at that level. Without such a level, the list is unchanged.
		/// </summary>
		static void moveTestLevelFirst(List<Level> list) {
			for (int i = 0; i < list.Count; i++) {
				Level l = list[i];
				if (l.name.StartsWith("--")) {
					l.name = l.name.Substring(2);
					list.RemoveRange(0, i);
					return;
				}
			}
		}


		static Level parseLetterGroup(string str) {
			
			string[] lines = str.Split(new string[] {"\n"}, StringSplitOptions.None);
			

			Level l = new Level();

			l.RockLocations = new List<ItemLocation>();
			l.HoleLocations = new List<ItemLocation>();
			l.MonsterInHoleLocations = new List<ItemLocation>();
			l.UfoLocations = new List<ItemLocation>();
			l.HovercarLocations = new List<ItemLocation>();
			l.BoulderLocations = new List<ItemLocation>();
			l.MeteorLocations = new List<ItemLocation>();
			l.TankLocations = new List<ItemLocation>();
			l.MineLocations = new List<ItemLocation>();
			l.TutorialLocations = new List<ItemLocation>();

			int lineNum = 0;
			bool isTouch = PlatformUtil.isTouchDevice();

			foreach (string s in lines) {
				string s1 = s.Trim();
				if (lineNum == 0) {
					//first line is name
					l.name = s1;
				} else {

					if (!s1.StartsWith("#")) {
						string[] lineComponents = s1.Split(new string[] {" "}, StringSplitOptions.None);
						// A location starting with "*" is dropped on touch devices and is kept,
						// without the star, everywhere else.
						string locationString = lineComponents[0];

						//skip locations marked with a * on touch devices
						if (isTouch && locationString.StartsWith("*")) {
							//don't create 
						} else {
							if (locationString.StartsWith("*")) {
								locationString = locationString.Substring(1);
							}

							int time = Int32.Parse(locationString);
							string type = lineComponents[1];
							// minNumTiles is set only from the block's last line, so a level whose
							// last line is a comment or a skipped starred entry does not get it
							// here.
							if (lineNum == lines.Length - 1) {
								//last time in level
								//make last location 10 seconds after the last platform, whatever it is
								l.minNumTiles = time + 10;
							}
							if (type.Equals("hole")) {
								l.HoleLocations.Add(new ItemLocation(time));
							} else if (type.Equals("mhole")) {
								// A monster hole is also an ordinary hole, so it is added to both
								// lists.
								l.HoleLocations.Add(new ItemLocation(time));
								l.MonsterInHoleLocations.Add(new ItemLocation(time));
							} else if (type.Equals("mine")) {
								float fuseTime = 0;
								if (lineComponents.Length > 2) {
									// Invariant culture makes "0.5" parse the same way under every
									// device locale.
									fuseTime = float.Parse(lineComponents[2], CultureInfo.InvariantCulture);
								}
								l.MineLocations.Add(new ItemLocation(time, -1, fuseTime));
							} else if (type.Equals("tank")) {
								l.TankLocations.Add(new ItemLocation(time));
							} else if (type.Equals("car")) {
								l.HovercarLocations.Add(new ItemLocation(time));
							} else if (type.Equals("boulder")) {
								int boulderType = 0;
								if (lineComponents.Length > 2) {
									boulderType = Int32.Parse(lineComponents[2]);
								}
								l.BoulderLocations.Add(new ItemLocation(time, boulderType));
							} else if (type.Equals("meteor")) {
								int meteorType = 0;
								// An unspecified meteor type defaults to 0, and an unspecified
								// screen location defaults to 5.
								int screenLocation = 5;
								if (lineComponents.Length > 2) {
									meteorType = Int32.Parse(lineComponents[2]);
								}
								if (lineComponents.Length > 3) {
									screenLocation = Int32.Parse(lineComponents[3]);
								}
								l.MeteorLocations.Add(new MeteorLocation(time, meteorType, screenLocation));

							} else if (type.Equals("tutorial")) {
								int tutorialTextType = 0;
								float deltaX = 0;
								if (lineComponents.Length > 2) {
									tutorialTextType = Int32.Parse(lineComponents[2]);
								}

								if (lineComponents.Length > 3) {
									deltaX = float.Parse(lineComponents[3], CultureInfo.InvariantCulture);
								}
								
								l.TutorialLocations.Add(new TutorialLocation(time, tutorialTextType, deltaX));
							} else if (type.Equals("rock")) {
								int rockType = 0;
								if (lineComponents.Length > 2) {
									rockType = Int32.Parse(lineComponents[2]);
								}
								float deltaX = 0;
								if (lineComponents.Length > 3) {
									deltaX = float.Parse(lineComponents[3], CultureInfo.InvariantCulture);
								}
								l.RockLocations.Add(new ItemLocation(time, rockType, deltaX));
							} else if (type.Equals("ufo")) {
								// Unlike the other types, ufo requires the direction and pattern
								// fields. An index past the end of the pattern list falls back to
								// pattern 0, and the group size defaults to 3.
								int goLeft = Int32.Parse(lineComponents[2]);
								int movementIndex = Int32.Parse(lineComponents[3]);
								List<UFOMovementPattern[]> allPatterns = UFOMovementPattern.getAllPatterns();
								UFOMovementPattern[] pattern = (allPatterns.Count > movementIndex ? allPatterns[movementIndex] : allPatterns[0]);
								float deltaX = 0;
								if (lineComponents.Length > 4) {
									deltaX = float.Parse(lineComponents[4], CultureInfo.InvariantCulture);
								}
								int numUfos = 3;
								if (lineComponents.Length > 5) {
									numUfos = Int32.Parse(lineComponents[5]);
								}
								l.UfoLocations.Add(new UFOLocation(time, goLeft, numUfos, pattern, deltaX));
							}
						}
					}
				} 

				lineNum++;
			}

			return l;
		}
	}
}
