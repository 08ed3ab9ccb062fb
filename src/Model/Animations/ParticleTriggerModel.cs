using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ProjectMercury.Emitters;

namespace Selnozo.Source.Model.Animations
{
    /// <summary>
    /// Represents a single entry (row) in the list of particle triggers that can be summoned in game.
    /// </summary>
    public class ParticleTriggerModel
    {
        /// <summary>
        /// Name of the particle emitter trigger
        /// </summary>
        public string Name;
        /// <summary>
        /// Emitter instance
        /// </summary>
        public ProjectMercury.Emitters.Emitter Emitter;
        /// <summary>
        /// Emitter blend mode
        /// </summary>
        public BlendState BlendMode;
        /// <summary>
        /// Emitter file path
        /// </summary>
        public string EmitterFileName;

        /// <summary>
        /// Class constructor. 
        /// Initializes and loads emmitter from file.
        /// </summary>
        public ParticleTriggerModel(string name, string fileName, BlendState blendMode)
        {
            // EmitterFileName is never set here, even though the file name is passed in.
            this.Name = name;
            this.BlendMode = blendMode;

            // Loading goes through the shared content manager, so the emitter is loaded and set up
            // as soon as the trigger is built.
            Emitter = SelnozoGame.Content.Load<ProjectMercury.Emitters.Emitter>(fileName);
            Emitter.Initialize();
            // Initialize runs before LoadContent, following the order the shown code uses for
            // ProjectMercury emitters.
            Emitter.LoadContent(SelnozoGame.Content);
        }


    }
}
