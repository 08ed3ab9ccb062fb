/*
 * Groups named particle emitters so that they can be stepped together each frame. Update passes
 * each emitter the total and elapsed game time in seconds.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Animations
{
    public class ParticleAnimation
    {
        public List<ParticleTriggerModel> ParticleEmmiters;

        public ParticleAnimation()
        {
            ParticleEmmiters = new List<ParticleTriggerModel>(); //ParticleAnimation that UI owns. We need to update them, too!
        }

        public void Update(GameTime gameTime)
        {
            foreach (ParticleTriggerModel emitter in ParticleEmmiters)
            {
                // The emitters take seconds, while the board animations time themselves in
                // milliseconds.
                emitter.Emitter.Update((float)gameTime.TotalGameTime.TotalSeconds, (float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }
    }
}
