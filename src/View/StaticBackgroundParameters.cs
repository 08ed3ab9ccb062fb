/*
 * Holds one background's texture name together with hue and saturation change speeds and limits,
 * and turns the name into a texture on demand; the four rate values are only stored here.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Selnozo.Source.View
{
    /// <summary>
    /// Background visual params.
    /// </summary>
    public class StaticBackgroundParameters
    {
        public string StaticBackgroundTextureName;
        public Texture2D StaticBackgroundTexture;
        public double HueChangeSpeed;
        public double MaxHueChange;
        public double SaturationChangeSpeed;
        public double MaxSaturationChange;

        /// <summary>
        /// Only the name is stored here; StaticBackgroundTexture stays null until LoadContent runs.
        /// </summary>
        public StaticBackgroundParameters( string textureName,
                                           double hueChangeSpeed,
                                           double maxHueChange,
                                           double saturationChangeSpeed,
                                           double maxSaturationChange)
        {
            this.StaticBackgroundTextureName = textureName;
            this.HueChangeSpeed = hueChangeSpeed;
            this.SaturationChangeSpeed = saturationChangeSpeed;
            this.MaxHueChange = maxHueChange;
            this.MaxSaturationChange = maxSaturationChange;
        }

        public void LoadContent()
        {
            // A null or empty name skips loading and leaves StaticBackgroundTexture null, so users
            // of this object must allow for a background without a texture.
            if (this.StaticBackgroundTextureName != null && this.StaticBackgroundTextureName != String.Empty)
            {
                this.StaticBackgroundTexture = SelnozoGame.Content.Load<Texture2D>(this.StaticBackgroundTextureName);
            }
        }
    }
}
