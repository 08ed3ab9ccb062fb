/*
 * Holds the gameplay parameter table in a single static field, loaded by LoadContent through the
 * game's content manager and read by other code through Parameters.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Selnozo.Source.Model.LevelManager
{
	public static class GamePlayParametersManager
	{
		#region Variables
		static GamePlayParameters parameters;
		#endregion

		#region Getters setters
		public static GamePlayParameters Parameters
		{
			get
			{
				
				return parameters;
			}

		}
		#endregion

		#region Methods
		public static void LoadContent()
		{
			// Parameters returns null until this has run.
			parameters = SelnozoGame.Content.Load<GamePlayParameters>("GameData/gameplay_data");
		}
		#endregion
	}
}
