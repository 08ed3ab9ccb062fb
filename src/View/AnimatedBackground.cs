using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Selnozo.Source.Utils;

namespace Selnozo.Source.View
{
    // Represents an effect for a specific background theme
    public class AnimatedBackgroundItem
    {
        // Position on the screen
        public Vector2 Position = Vector2.Zero;

        // Height in the universe.
        // This along with the focus helps create the illusion
        // of distance between items
        public int Height;

        // Index of the item's texture reference from the
        // texture repeating pattern.
        public int TextureIndex;

        // Current rotation in radians
        public float Rotation;

        // Speed of rotation
        public float RotationSpeed;

        // the arc in the graph. Determines how much the item
        // will lag or lead the background. Lead or lag is proportianl
        // to item's height. Allows for height illusion of depth
        public float TwistFactor;

        /// <summary>
        /// Every item starts unrotated.
        /// </summary>
        public AnimatedBackgroundItem(Vector2 position, int height, float rotationSpeed,
            float twistFactor, int textureIndex)
        {
            Position = position;
            Height = height;
            RotationSpeed = rotationSpeed;
            TwistFactor = twistFactor;
            TextureIndex = textureIndex;
            Rotation = 0;
        }
    }

    // Represents the parameters about the background theme
    // Items are for effect designed by the designer.
    public class AnimatedBackgroundParameters
    {
        /// <summary>
        /// All items share ItemsTexture, and TextureIndex picks a place in its repeating pattern.
        /// </summary>
        public AnimatedBackgroundItem[] Items;

        // Texture for the items
        public string ItemsTextureName;
        /// <summary>
        /// Null until LoadContent runs, and it stays null when no texture name is given.
        /// </summary>
        public Texture2D ItemsTexture;

        // Bounds of the item height
        public float MinimumItemsScale;
        /// <summary>
        /// Items are sized within this range.
        /// </summary>
        public float MaximumItemsScale;

        // A numer 0 to 1 representing the rate at which
        // the items should move as the focus moves
        public float ParallaxFactor;

        // Center of the focus
        public Vector2 FocusCenter;

        // Speed at which the items move in focus rotation
        public double FocusSpeed;

        // Radius from the center to focus
        public double FocusRaduis;         

        // The percent the color is the theme
        // From 0-255, higher is more of the original color
        public float MinTint, MaxTint;

        /// <summary>
        /// Only stores values. The texture is loaded separately by LoadContent.
        /// </summary>
        public AnimatedBackgroundParameters(string textureName,
            float minimumScale, float maximumScale, float parallaxFactor,
            Vector2 focusCenter, double focusSpeed, double focusRadius,
            float minTint, float maxTint,
            AnimatedBackgroundItem[] items)
        {
            ItemsTextureName = textureName;
            Items = items;
            MinimumItemsScale = minimumScale;
            MaximumItemsScale = maximumScale;
            ParallaxFactor = parallaxFactor;
            FocusCenter = focusCenter;
            FocusSpeed = focusSpeed;
            FocusRaduis = focusRadius;
            MinTint = minTint;
            MaxTint = maxTint;
        }

        // Must be called to load the parameters
        public void LoadContent()
        {
            // A null or empty name leaves the texture unloaded.
            if (ItemsTextureName != null && ItemsTextureName != string.Empty)
            {
                ItemsTexture = SelnozoGame.Content.Load<Texture2D>(ItemsTextureName);
            }
        }
    }
}
