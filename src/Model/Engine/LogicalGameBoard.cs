using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Engine
{
#region LogicalGameBoard
	/// <summary>
	/// Keeps information about colored marbles on game board
	/// </summary>
	public class LogicalGameBoard : IEnumerable<Marble>
	{
	#region Members
		Marble[,] board;
		int width;
		int height;
		public int totalSelected;
	#endregion
		
	#region Properties
		/// <summary>
		/// Assigning a marble also records its coordinates in BoardPosition, so neighbour searches
		/// and link lookups can start from the marble itself. Assigning null just empties the slot.
		/// </summary>
		public Marble this[int x, int y]
		{
			get { return board[x, y]; }
			set 
			{ 
				board[x, y] = value;
				if (board[x, y] != null)
				{
					board[x, y].BoardPosition.X = x;
					board[x, y].BoardPosition.Y = y;
				}
			}
		}

		public int Width
		{
			get { return width; }
		}

		public int Height
		{
			get { return height; }
		}
	#endregion
		
	#region Constructor / Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="boardWidth">Width of board</param>
		/// <param name="boardHeight">Height of board</param>
		public LogicalGameBoard(int boardWidth, int boardHeight)
		{
			board = new Marble[boardWidth, boardHeight];
			width = boardWidth;
			height = boardHeight;
		}
	#endregion
		
	#region Public methods
		/// <summary>
		/// Clears marble
		/// </summary>
		public void Clear()
		{
			for (int x = 0; x < Width; ++ x)
			{
				for (int y = 0; y < Height; ++ y)
				{
					board[x, y] = null;
				}
			}
		}

		/// <summary>
		/// Get number of blocker marbles
		/// </summary>
		/// <returns>Number of marbles</returns>
		public int GetNumberOfBlockers()
		{
			int blockers = 0;
			for (int x = 0; x < Width; ++x)
			{
				for (int y = 0; y < Height; ++y)
				{
					if (board[x, y] != null && board[x, y].Type == MarbleType.Blocker)
					{
						blockers++;
					}
				}
			}
			return blockers;
		}

		/// <summary>
		/// Selects all marbles that can be matched for a certain set of marbles
		/// </summary>
		/// <param name="marblesToMatch">Marbles to be matched</param>
		/// <param name="matchedMarbles">Found matches</param>
		/// <returns>True if matched at least 1 marble</returns>
		public bool FindSelectedMarbles(Marble[] marblesToMatch, List<List<Marble>> matchedMarbles)
		{
			// Clears the previous results and every Selected flag first. Flags left over from an
			// earlier search would otherwise block marbles from joining a group here.
			matchedMarbles.Clear();
			DeselectAllMarbles();
			foreach (Marble marble in marblesToMatch)
			{
				// Skips marbles already Selected, so each connected group is added only once, even
				// when several marbles in marblesToMatch belong to it.
				if (marble == null || (marble.Type != MarbleType.Regular && marble.Type != MarbleType.LifeRestore) || marble.Selected)
				{
					continue;
				}
				List<Marble> matched = new List<Marble>();
				// SelectMarble empties the list when the group has fewer than 3 marbles, so only
				// groups of three or more are kept.
				SelectMarble(marble.BoardPosition.X, marble.BoardPosition.Y, matched);
				if (matched.Count > 0)
				{
					matchedMarbles.Add(matched);
				}
			}
			return matchedMarbles.Count > 0;
		}

		/// <summary>
		/// Finds Jokers
		/// </summary>
		/// <param name="jokerMarble"></param>
		/// <param name="matchedMarbles"></param>
		/// <returns></returns>
		public bool FindJokerMatches(Marble jokerMarble, List<List<Marble>> matchedMarbles)
		{
			//Make sure marble is passed
			if (jokerMarble == null)
			{
				return false;
			}
			matchedMarbles.Clear();
			List<Marble> matches = new List<Marble>();
			//Search best match
			int maxMatch = 0;
			MarbleColor optimalColorForMatch = MarbleColor.Blocker;
			// Tries colour values 0 to 9 on the joker. The first colour giving the strictly
			// largest group wins, so ties go to the lower value.
			for (int i = 0; i < 10; ++i)
			{
				jokerMarble.Color = (MarbleColor)i;
				jokerMarble.Type = MarbleType.Regular;
				DeselectAllMarbles();
				matches.Clear();
				SelectMarble(jokerMarble.BoardPosition.X, jokerMarble.BoardPosition.Y, matches);
				if (matches.Count > maxMatch)
				{
					optimalColorForMatch = jokerMarble.Color;
					maxMatch = matches.Count;
				}
			}
			//If no match favor log color
			if (maxMatch < 3)
			{
				matches.Clear();
				matches.Add(jokerMarble);
			}
			else
			{
				// Runs the search again with the best colour, because the loop left the list and
				// the Selected flags from the last colour it tried.
				jokerMarble.Color = optimalColorForMatch;
				jokerMarble.Type = MarbleType.Regular;
				DeselectAllMarbles();
				matches.Clear();
				SelectMarble(jokerMarble.BoardPosition.X, jokerMarble.BoardPosition.Y, matches);
			}
			// Puts the Joker type back. Color keeps the chosen value, or the last value tried when
			// no group was found.
			jokerMarble.Type = MarbleType.Joker;
			matchedMarbles.Add(matches);
			return true;
		}

		public int GetFillPercent()
		{
			int occupiedSlots = 0;
			for (int x = 0; x < width; ++x)
			{
				for (int y = 0; y < height; ++y)
				{
					if (board[x, y] != null)
					{
						occupiedSlots++;
					}
				}
			}
			// Integer percentage, truncated. For example, 7 occupied of 48 slots gives 700 / 48 =
			// 14.
			return (occupiedSlots * 100) / (width * height);
		}

		/// <summary>
		/// Gets the main enumerator
		/// </summary>
		/// <returns></returns>
		public IEnumerator<Marble> GetEnumerator()
		{
			// Yields null for empty slots, so callers must check each item.
			foreach (Marble marble in board)
			{
				yield return marble;
			}
		}

		/// <summary>
		/// Override of interface to obtain main enumerator
		/// </summary>
		/// <returns></returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (Marble marble in board)
			{
				yield return marble;
			}
		}
	#endregion

	#region Private Methods
		/// <summary>
		/// Select marble and get matching marbles for this one.
		/// </summary>
		/// <param name="x">X position of marble</param>
		/// <param name="y">Y position of marble</param>
		/// <param name="matchedMarbles">List of marbles to fill in</param>
		private void SelectMarble(int x, int y, List<Marble> matchedMarbles)
		{
			if (this[x, y] == null)
			{
				return;
			}
			// totalSelected is a shared field, so it is reset for each new starting marble.
			totalSelected = 0;
			this[x, y].Selected = true;
			totalSelected++;
			matchedMarbles.Add(this[x, y]);
			SelectSurrounding(matchedMarbles, this[x, y].Color, x, y);
			// A group under three empties the list, but its marbles keep Selected = true until the
			// next deselect.
			if (totalSelected < 3)
			{
				matchedMarbles.Clear();
			}
		}

		/// <summary>
		/// Select recursively surrounding marbles with the same color
		/// </summary>
		/// <param name="matchedMarbles">Output</param>
		/// <param name="color">Color to select</param>
		/// <param name="x">X position of marble</param>
		/// <param name="y">Y position of marble</param>
		private void SelectSurrounding(List<Marble> matchedMarbles, MarbleColor color, int x, int y)
		{
			// Checks the four orthogonal neighbours. Recursion depth can grow to the size of the
			// group.
			if (x < Width - 1)
			{
				MatchColor(matchedMarbles, color, x + 1, y);
			}
			if (x > 0)
			{
				MatchColor(matchedMarbles, color, x - 1, y);
			}
			if (y < Height - 1)
			{
				MatchColor(matchedMarbles, color, x, y + 1);
			}
			if (y > 0)
			{
				MatchColor(matchedMarbles, color, x, y - 1);
			}
		}

		/// <summary>
		/// Match a marble given a certain color and position
		/// </summary>
		/// <param name="matchedMarbles">Output</param>
		/// <param name="color">Color to match</param>
		/// <param name="x">X position of marble to match</param>
		/// <param name="y">Y position of marble to match</param>
		private void MatchColor(List<Marble> matchedMarbles, MarbleColor color, int x, int y)
		{
			// Only Regular and Lifter marbles of the same colour extend a group, and Selected
			// marbles are never visited twice.
			if (this[x, y] == null || this[x, y].Selected || (this[x, y].Type != MarbleType.Regular && this[x, y].Type != MarbleType.LifeRestore) || this[x, y].Color != color)
			{
				return;
			}
			totalSelected++;
			this[x, y].Selected = true;
			matchedMarbles.Add(this[x, y]);
			SelectSurrounding(matchedMarbles, color, x, y);
		}

		/// <summary>
		/// Deselect all marbles on board
		/// </summary>
		private void DeselectAllMarbles()
		{
			foreach (Marble marble in board)
			{
				//Marble may be null
				if (marble != null)
				{
					//Deselect marble
					marble.Selected = false;
				}
			}
		}

		/// <summary>
		/// gets linked marble if any
		/// </summary>
		/// <param name="marble">marble to check for link</param>
		/// <returns>marble linked to it. null if no link or no marble linked</returns>
		public Marble GetLinkedMarble(Marble marble)
		{
			if (marble == null)
			{
				return null;
			}
			if (marble.Link == MarbleLink.NoLink)
			{
				return null;
			}
			Point linkedMarblePosition = marble.BoardPosition;
			switch (marble.Link)
			{
				case MarbleLink.BottomLink:
					linkedMarblePosition.Y++;
					break;
				case MarbleLink.TopLink:
					linkedMarblePosition.Y--;
					break;
				case MarbleLink.LeftLink:
					linkedMarblePosition.X--;
					break;
				case MarbleLink.RightLink:
					linkedMarblePosition.X++;
					break;
			}
			// A link pointing off the board gives null. The linked slot may also hold null.
			if (linkedMarblePosition.X < 0 || linkedMarblePosition.X >= this.Width || linkedMarblePosition.Y < 0 || linkedMarblePosition.Y >= this.Height)
			{
				return null;
			}
			return this[linkedMarblePosition.X, linkedMarblePosition.Y];
		}
	#endregion
	}
#endregion
}
