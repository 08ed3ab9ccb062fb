namespace Selnozo.Source.Model.Awards;

using System.Xml.Serialization;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

/// <summary>
/// An award that a player unlocks once his progress reaches ProgressNeeded. It is saved inside
/// AwardProgress without its textures.
/// </summary>
public class Award
{
    public string Name { get; set; }

    public string Description { get; set; }

    public string TextureAssetName { get; set; }

    public string LockedTextureAssetName { get; set; }

    /// <summary>
    /// An award unlocked by a single UnlockAward call needs 1.
    /// </summary>
    public int ProgressNeeded { get; set; } = 1;

    /// <summary>
    /// The step at which progress popups are shown; a divisor, so never 0.
    /// </summary>
    public int ProgressIncrement { get; set; } = 1;

    [XmlIgnore]
    public Texture2D Texture { get; private set; }

    [XmlIgnore]
    public Texture2D LockedTexture { get; private set; }

    public void LoadTexture(ContentManager content)
    {
        this.Texture = content.Load<Texture2D>(this.TextureAssetName);
        this.LockedTexture = content.Load<Texture2D>(this.LockedTextureAssetName);
    }
}
