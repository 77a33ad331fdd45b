/*
 * Event arguments carrying a PlayerIndex that is set once in the constructor and exposed
 * read-only.
 */
using System;
using Microsoft.Xna.Framework;



namespace ZalsaVik.screens
{
	class PlayerIndexEventArgs : EventArgs
	{
		PlayerIndex playerIndex;

		public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			this.playerIndex = playerIndex;
		}

		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
		}
	}
}
