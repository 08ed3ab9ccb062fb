/*
 * Holds one preset of animated background parameters for the empty, menu, arcade and strategy
 * screens, plus an array of twelve campaign presets. All of them are built once in the static
 * constructor, which C# runs before the first access to any member of the class. The properties
 * hand back those shared values, and LoadContent forwards the load call to every preset except the
 * empty one. The campaign presets come from CreateCampaignLook, so they share one set of ribbon,
 * orbit and plasma values and differ only in texture asset and item layout.
 */
using System;
using System.Linq;
using Selnozo.Source.Model.Animations;
using Microsoft.Xna.Framework;


namespace Selnozo.Source.View
{
    /// <summary>
    /// Predefined strucs with animated background parameters. Methods that wish to use this
    /// looks must just retrieve a struct and use is with it's SetLook() method
    /// </summary>
    public static class AnimatedBackgroundLooks
    {
        #region Members

        /// <summary>
        /// Built with an empty asset name, zero numbers and a null item array. LoadContent never
        /// loads this preset, so using it needs no prior load step.
        /// </summary>
        static AnimatedBackgroundParameters emptyLook;

        /// <summary>
        /// Menu preset: slow ribbons at scale 0.7 and twelve fixed items laid out by hand.
        /// </summary>
        static AnimatedBackgroundParameters menuLook;

        /// <summary>
        /// Arcade preset: the widest ribbon speed range (1 to 10), scale 2, and twelve items spaced
        /// evenly on a circle.
        /// </summary>
        static AnimatedBackgroundParameters arcadeLook;

        /// <summary>
        /// Strategy preset: ribbon values match the campaign ones, but its orbit frequency is ten
        /// times lower.
        /// </summary>
        static AnimatedBackgroundParameters strategyLook;

        /// <summary>
        /// Twelve campaign presets, filled by the static constructor in order from
        /// animated_bg_campaign_1 to animated_bg_campaign_12.
        /// </summary>
        static AnimatedBackgroundParameters[] campaignLook;

        #endregion


        #region Properties

        /// <summary>
        /// Returns empty look which removes all entries from the background.
        /// No SetLook() is required after calling this property
        /// </summary>
        public static AnimatedBackgroundParameters Empty
        {
            // The static constructor has already run by the time this getter executes, so the
            // value is never left unset.
            get 
            { 
                return emptyLook;
            }
        }

        /// <summary>
        /// Returns the looks of menus
        /// </summary>
        public static AnimatedBackgroundParameters Menu
        {
            // Returns the stored menu preset that was built in the static constructor.
            get { return menuLook; }
        }


        /// <summary>
        /// Returns the looks of arcade
        /// </summary>
        public static AnimatedBackgroundParameters Arcade
        {
            // Returns the stored arcade preset whose items sit on the 323-pixel ring.
            get { return arcadeLook; }
        }


        /// <summary>
        /// Returns the looks of strategy
        /// </summary>
        public static AnimatedBackgroundParameters Strategy
        {
            // Returns the stored strategy preset with its six items.
            get { return strategyLook; }
        }


        /// <summary>
        /// Returns the looks of campaign
        /// </summary>
        public static AnimatedBackgroundParameters[] Campaign
        {
            // Returns the array object itself, so any element a caller assigns into it changes the
            // preset for every later reader. Valid indexes are 0 to 11.
            get { return campaignLook; }
        }


        #endregion


        #region Methods

        /// <summary>
        /// Call this before the menu, arcade, strategy or campaign presets are shown, so that each
        /// one has run its own LoadContent. The empty preset is left out on purpose, since its
        /// asset name is empty and it has no items.
        /// </summary>
        public static void LoadContent()
        {
            // Loads the presets one after another; the order carries no meaning between them.
            menuLook.LoadContent();

            arcadeLook.LoadContent();

            strategyLook.LoadContent();

            // Walks campaignLook.Length, which is 12 here, so a campaign entry added to the
            // initializer gets loaded without changing this loop.
            for (int i = 0; i < campaignLook.Length; i++)
            {
                campaignLook[i].LoadContent();
            }
        }

        #endregion


        #region Init

        /// <summary>
        /// Everything below uses only local values and CreateCampaignLook, so the class has no
        /// dependencies to set up before it is first touched.
        /// </summary>
        static AnimatedBackgroundLooks()
        {
            #region emptyLook

            // Ten constructor arguments in the order used by every preset: asset name, ribbon min
            // speed X, ribbon max speed X, ribbon scale, ribbon position, orbit frequency, orbit
            // radius, plasma speed X, plasma speed Y, items.
            emptyLook = new AnimatedBackgroundParameters(String.Empty, 0, 0, 0, Vector2.Zero,
                    0, 0, 0, 0, null);

            #endregion


            #region menuLook

            // Set the parameters to look like the menu
            string menuTextureAssetName = "Textures/Screens/AnimatedBackgrounds/animated_bg_menu";
            // The min/max pair sets the horizontal ribbon speed range; for the menu it runs from
            // 0.618 to 1.618.
            float menuRibbonsMinSpeedX = 0.618f;
            // Keep this value above the min value; every preset in this class keeps the max larger
            // than the min.
            float menuRibbonsMaxSpeedX = 1.618f;

            // The menu's ribbon scale of 0.7 sits between strategy's 0.6 and arcade's 2.
            float menuRibbonsScale = 0.7f;

            // Every preset in this class puts the ribbons at (640, 360), the same point the arcade
            // ring is centred on.
            Vector2 menuRibbonsPosition = new Vector2(640, 360);
            // Menu orbit frequency 0.0003 lies between strategy's 0.0001 and arcade's 0.0006.
            double menuTargetOrbitFrequency = 0.0003;
            // Menu, strategy and campaign all use an orbit radius of 300; only arcade uses 100.
            double menuTargetOrbitRadius = 300;

            // Plasma speeds of 0.5 on X and 1.0 on Y are the same in every preset built here.
            float menuPlasmasSpeedX = 0.5f;
            // The Y plasma speed is twice the X plasma speed in all looks.
            float menuPlasmasSpeedY = 1.0f;


            // Twelve items, each given a position, an integer, two floats and a final integer. For
            // the menu the first float is zero in every entry, and the final integer goes 0 to 7
            // and then repeats 0, 6, 4 and 5.
            AnimatedBackgroundItem[] menuBackgroundItems = new AnimatedBackgroundItem[] {new AnimatedBackgroundItem(new Vector2(517,290), 7, (float)0, (float)0, 0),
                                                            new AnimatedBackgroundItem(new Vector2(646,363), 7, (float)-0, (float)0.19, 1),
                                                            new AnimatedBackgroundItem(new Vector2(1035,109), 8, -(float)0, (float)0.0, 2),
                                                            new AnimatedBackgroundItem(new Vector2(257,145), 9, (float)0, (float)0.19, 3),
                                                            new AnimatedBackgroundItem(new Vector2(300,582), 9, (float)0, (float)0.19, 4),
                                                            new AnimatedBackgroundItem(new Vector2(904,582), 6, (float)0, 0.1f, 5),
                                                            new AnimatedBackgroundItem(new Vector2(604,622), 9, (float)0, 0.001f, 6),
                                                            new AnimatedBackgroundItem(new Vector2(604,22), 8, (float)0, 0.0012f, 7),
                                                            new AnimatedBackgroundItem(new Vector2(1104,400), 7,(float)0, (float)0.0012, 0),
                                                            new AnimatedBackgroundItem(new Vector2(830,90), 6, (float)0, (float)0, 6),
                                                            new AnimatedBackgroundItem(new Vector2(890,390), 9, (float)0, (float)0, 4),
                                                            new AnimatedBackgroundItem(new Vector2(90,390), 7, (float)0, (float)0, 5)
                                                            };

            // Arguments follow the same ten-slot order as the empty preset, with the menu items
            // last.
            menuLook = new AnimatedBackgroundParameters(menuTextureAssetName, menuRibbonsMinSpeedX,
                menuRibbonsMaxSpeedX, menuRibbonsScale, menuRibbonsPosition, menuTargetOrbitFrequency,
                menuTargetOrbitRadius, menuPlasmasSpeedX, menuPlasmasSpeedY, menuBackgroundItems);

            #endregion


            #region arcadeLook

            // Set the parameters to look like the arcade
            string arcadeTextureAssetName = "Textures/Screens/AnimatedBackgrounds/animated_bg_arcade";
            // The arcade speed range of 1 to 10 is far wider than that of any other preset.
            float arcadeRibbonsMinSpeedX = 1;
            // The max of 10 is ten times the min speed.
            float arcadeRibbonsMaxSpeedX = 10;

            // A scale of 2 makes the arcade ribbons the largest of any preset.
            float arcadeRibbonsScale = 2;

            // This is also the centre of the item ring computed below.
            Vector2 arcadeRibbonsPosition = new Vector2(640, 360);
            // The arcade orbit frequency is twice the menu's, and the radius below is a third of
            // it.
            double arcadeTargetOrbitFrequency = 0.0006;
            // An orbit radius of 100, against 300 for the other looks.
            double arcadeTargetOrbitRadius = 100;

            // Plasma speeds are unchanged from the menu.
            float arcadePlasmasSpeedX = 0.5f;
            // Matches the Y plasma speed used by every other preset.
            float arcadePlasmasSpeedY = 1.0f;

            // Radius in pixels of the ring on which the twelve arcade items are placed around
            // (640, 360).
            float ARCADE_POSITION_OFFSET = 323.0f;

            // Point k sits at angle (k-1)·π/6, with X = 640 + 323·sin and Y = 360 + 323·cos. For k
            // = 1 the angle is 0, so sin 0 = 0 and cos 0 = 1, which gives (640, 683), straight
            // below the centre in screen coordinates where Y grows downward.
            float ARCADE_POSITION_1_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(0)); 
            float ARCADE_POSITION_1_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(0));
            // Each step adds π/6, that is 30 degrees, so twelve steps cover one full turn.
            float ARCADE_POSITION_2_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(1 * MathHelper.Pi / 6));
            float ARCADE_POSITION_2_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(1 * MathHelper.Pi / 6));
            float ARCADE_POSITION_3_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(2 * MathHelper.Pi / 6));
            float ARCADE_POSITION_3_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(2 * MathHelper.Pi / 6));
            // At angle π/2, sin = 1 and cos ≈ 0, so point 4 lands near (963, 360), to the right of
            // the centre.
            float ARCADE_POSITION_4_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(3 * MathHelper.Pi / 6));
            float ARCADE_POSITION_4_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(3 * MathHelper.Pi / 6));
            float ARCADE_POSITION_5_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(4 * MathHelper.Pi / 6));
            float ARCADE_POSITION_5_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(4 * MathHelper.Pi / 6));
            float ARCADE_POSITION_6_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(5 * MathHelper.Pi / 6));
            float ARCADE_POSITION_6_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(5 * MathHelper.Pi / 6));
            // At angle π, sin ≈ 0 and cos = -1, so point 7 lands near (640, 37), straight above
            // the centre.
            float ARCADE_POSITION_7_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(6 * MathHelper.Pi / 6));
            float ARCADE_POSITION_7_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(6 * MathHelper.Pi / 6));
            float ARCADE_POSITION_8_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(7 * MathHelper.Pi / 6));
            float ARCADE_POSITION_8_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(7 * MathHelper.Pi / 6));
            float ARCADE_POSITION_9_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(8 * MathHelper.Pi / 6));
            float ARCADE_POSITION_9_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(8 * MathHelper.Pi / 6));
            // At angle 3π/2, sin = -1 and cos ≈ 0, so point 10 lands near (317, 360), to the left
            // of the centre.
            float ARCADE_POSITION_10_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(9 * MathHelper.Pi / 6));
            float ARCADE_POSITION_10_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(9 * MathHelper.Pi / 6));
            float ARCADE_POSITION_11_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(10 * MathHelper.Pi / 6));
            float ARCADE_POSITION_11_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(10 * MathHelper.Pi / 6));
            float ARCADE_POSITION_12_X = 640.0f + (float)(ARCADE_POSITION_OFFSET * Math.Sin(11 * MathHelper.Pi / 6));
            // The last point, at 11π/6, stops 30 degrees short of point 1, so no two ring points
            // overlap.
            float ARCADE_POSITION_12_Y = 360.0f + (float)(ARCADE_POSITION_OFFSET * Math.Cos(11 * MathHelper.Pi / 6));


            // Each item takes one ring point in order from 1 to 12. The first float is zero or
            // negative zero throughout, and the final integer only takes values from 0 to 3.
            AnimatedBackgroundItem[] arcadeBackgroundItems = new AnimatedBackgroundItem[] 
            { 
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_1_X, ARCADE_POSITION_1_Y), 7, (float)0, (float)0.17, 1),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_2_X, ARCADE_POSITION_2_Y), 8, (float)0, (float)0.18, 3),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_3_X, ARCADE_POSITION_3_Y), 7, -(float)0, (float)0.0, 1),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_4_X, ARCADE_POSITION_4_Y), 8, (float)0, (float)0.16, 2),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_5_X, ARCADE_POSITION_5_Y), 9, -(float)0, (float)0.17, 0),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_6_X, ARCADE_POSITION_6_Y), 9, (float)0, (float)0.18, 3),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_7_X, ARCADE_POSITION_7_Y), 9, (float)0, (float)0.18, 2),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_8_X, ARCADE_POSITION_8_Y), 9, (float)0, (float)0.18, 1),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_9_X, ARCADE_POSITION_9_Y), 9, (float)0, (float)0.18, 0),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_10_X, ARCADE_POSITION_10_Y), 9, (float)0, (float)0.18, 3),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_11_X, ARCADE_POSITION_11_Y), 9, (float)0, (float)0.18, 1),
                new AnimatedBackgroundItem(new Vector2(ARCADE_POSITION_12_X, ARCADE_POSITION_12_Y), 9, (float)0, (float)0.18, 2),
            };

            // Arguments follow the same ten-slot order, with the ring items passed last.
            arcadeLook = new AnimatedBackgroundParameters(arcadeTextureAssetName, arcadeRibbonsMinSpeedX,
                arcadeRibbonsMaxSpeedX, arcadeRibbonsScale, arcadeRibbonsPosition, arcadeTargetOrbitFrequency,
                arcadeTargetOrbitRadius, arcadePlasmasSpeedX, arcadePlasmasSpeedY, arcadeBackgroundItems);

            #endregion


            #region strategyLook

            // Set the parameters to look like the strategy
            string strategyTextureAssetName = "Textures/Screens/AnimatedBackgrounds/animated_bg_strategy";
            // This speed range, from 1.0 to 2.9, is the same one CreateCampaignLook uses.
            float strategyRibbonsMinSpeedX = 1.0f;
            // The same max speed of 2.9 is repeated in CreateCampaignLook.
            float strategyRibbonsMaxSpeedX = 2.9f;

            // Scale 0.6 is also the campaign value.
            float strategyRibbonsScale = 0.6f;

            // Same centre point as every other look.
            Vector2 strategyRibbonsPosition = new Vector2(640, 360);
            // At 0.0001, the slowest orbit of all presets and a tenth of the campaign value, which
            // is the only numeric setting where strategy and campaign differ.
            double strategyTargetOrbitFrequency = 0.0001;
            // The radius of 300 is shared with the menu and campaign looks.
            double strategyTargetOrbitRadius = 300;

            // Plasma speeds match every other preset.
            float strategyPlasmasSpeedX = 0.5f;
            // Y plasma speed of 1.0, the same as the others.
            float strategyPlasmasSpeedY = 1.0f;


            // Six items. Unlike the menu and arcade items, some of these carry small non-zero
            // first floats, one of them negative (-0.00011).
            AnimatedBackgroundItem[] strategyBackgroundItems = new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0001, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(900,300), 8, (float)0.00, (float)0.18, 0),
                                                            new AnimatedBackgroundItem(new Vector2(900,600), 7, (float)0, (float)0.0, 1),
                                                            new AnimatedBackgroundItem(new Vector2(200,600), 8, (float)0, (float)0.16, 2),
                                                            new AnimatedBackgroundItem(new Vector2(640,360), 9, -(float)0.00011, (float)0.17, 3),
                                                            new AnimatedBackgroundItem(new Vector2(470,345), 9, (float)0.00001, (float)0.18, 2)
                                                            };

            // Arguments follow the same ten-slot order, with the strategy items passed last.
            strategyLook = new AnimatedBackgroundParameters(strategyTextureAssetName, strategyRibbonsMinSpeedX,
                strategyRibbonsMaxSpeedX, strategyRibbonsScale, strategyRibbonsPosition, strategyTargetOrbitFrequency,
                strategyTargetOrbitRadius, strategyPlasmasSpeedX, strategyPlasmasSpeedY, strategyBackgroundItems);

            #endregion


            #region campaignLook

            // Set the parameters to look like the campaign
            campaignLook = new AnimatedBackgroundParameters[]
            {
                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_1", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(517,290), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(646,363), 7, -(float)0.00033, (float)0.19, 1),
                                                            new AnimatedBackgroundItem(new Vector2(1035,109), 8, -(float)0.00033, (float)0.19, 2),
                                                            new AnimatedBackgroundItem(new Vector2(791,145), 9, -(float)0.00033, (float)0.19, 3),
                                                            new AnimatedBackgroundItem(new Vector2(257,582), 9, -(float)0.00033, (float)0.19, 1)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_2", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_3", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_4", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_5", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_6", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_7", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_8", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_9", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_10", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_11", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            }),

                CreateCampaignLook("Textures/Screens/AnimatedBackgrounds/animated_bg_campaign_12", new AnimatedBackgroundItem[] {
                                                            new AnimatedBackgroundItem(new Vector2(200,300), 7, (float)0.0004, (float)0.17, 0),
                                                            new AnimatedBackgroundItem(new Vector2(700,500), 7, (float)0.0004, (float)0.17, 0)
                                                            })
            };

            #endregion
        }

        /// <summary>
        /// Creates a campaign look for a specific level
        /// </summary>
        /// <param name="textureAssetName">Asset name of the level's background texture</param>
        /// <param name="items">Background items of the level</param>
        /// <returns>Return campaign look for a specific level with the requested items</returns>
        static AnimatedBackgroundParameters CreateCampaignLook(string textureAssetName, 
                                                               AnimatedBackgroundItem[] items)
        {
            // Every campaign preset gets these same numbers because each call rebuilds them from
            // the same literals. Only the texture asset name and the item array passed in vary
            // between levels.
            float campaignRibbonsMinSpeedX = 1.0f;
            // Matches the strategy max speed.
            float campaignRibbonsMaxSpeedX = 2.9f;

            // The same scale as the strategy ribbons.
            float campaignRibbonsScale = 0.6f;

            // Ribbon position shared with all looks.
            Vector2 campaignRibbonsPosition = new Vector2(640, 360);
            // At 0.001, ten times the strategy orbit frequency and the fastest of all presets.
            double campaignTargetOrbitFrequency = 0.001;
            // The same radius as the menu and strategy looks.
            double campaignTargetOrbitRadius = 300;

            // Plasma speeds are the same as in every other preset.
            float campaignPlasmasSpeedX = 0.5f;
            // Y plasma speed of 1.0, the same as the other looks.
            float campaignPlasmasSpeedY = 1.0f;

            // The caller's item array is passed straight into the constructor. Campaigns 2 to 12
            // each receive their own array, even though the two items in each have identical
            // values.
            return new AnimatedBackgroundParameters(textureAssetName, campaignRibbonsMinSpeedX,
                campaignRibbonsMaxSpeedX, campaignRibbonsScale, campaignRibbonsPosition, campaignTargetOrbitFrequency,
                campaignTargetOrbitRadius, campaignPlasmasSpeedX, campaignPlasmasSpeedY, items);
        }

        #endregion
    }
}
