/*
 * Tracks up to five life slots, each a small timed state machine that fades between off and on.
 * LifeBar fills slots from the lowest index and empties them from the highest. A slot counts as a
 * life while it is on or turning on. Update must be called each frame to move the fades forward,
 * and GetNormalizedElapsedTime gives each slot's 0–1 progress for drawing.
 */
using Microsoft.Xna.Framework;

namespace Selnozo.Source.Model.Engine
{
    public class LifeBarItem
    {
        #region Fields

        public const float Width = 40;
        public const float Height = 40;

        /// <summary>
        /// Fade durations in milliseconds: turning on takes 10 and turning off takes 900.
        /// </summary>
        private const double TurnOnTime = 10;
        private const double TurnOffTime = 900;

        public Vector2 Position;

        public LifeBarItemState State = LifeBarItemState.Off;

        /// <summary>
        /// Milliseconds spent in the current transition; set to zero when a transition starts or
        /// completes.
        /// </summary>
        public double ElapsedTime = 0;

        #endregion

        #region Initialization

        public LifeBarItem()
        {
        }

        #endregion

        #region Update

        /// <summary>
        /// Only the two transitional states accumulate time, and On and Off are left as they are. A
        /// frame that crosses the limit snaps straight to the final state and drops the leftover
        /// time.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            switch (State)
            {
                case LifeBarItemState.TurningOn:

                    ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (ElapsedTime >= TurnOnTime)
                    {
                        State = LifeBarItemState.On;
                        ElapsedTime = 0;
                    }

                    break;

                case LifeBarItemState.TurningOff:

                    ElapsedTime += gameTime.ElapsedGameTime.TotalMilliseconds;

                    if (ElapsedTime >= TurnOffTime)
                    {
                        State = LifeBarItemState.Off;
                        ElapsedTime = 0;
                    }

                    break;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Restarts the fade from zero even if the item was partway through turning off.
        /// </summary>
        public void TurnOn()
        {
            this.State = LifeBarItemState.TurningOn;
            this.ElapsedTime = 0;
        }

        public void TurnOff()
        {
            this.State = LifeBarItemState.TurningOff;
            this.ElapsedTime = 0;
        }

        /// <summary>
        /// Progress of the current fade from 0 to 1: for example, 450 ms into turning off gives
        /// 0.5. On reports 1 and Off reports 0.
        /// </summary>
        public double GetNormalizedElapsedTime()
        {
            switch (State)
            {
                case LifeBarItemState.TurningOn:
                    return MathHelper.Clamp((float) (ElapsedTime / TurnOnTime), 0, 1);

                case LifeBarItemState.TurningOff:
                    return MathHelper.Clamp((float) (ElapsedTime / TurnOffTime), 0, 1);

                case LifeBarItemState.On:
                    return 1f;

                default:
                    return 0f;
            }
        }

        #endregion
    }

    public class LifeBar
    {
        #region Fields

        public const int MaxLives = 5;
        public const int InitialLives = 2;

        private LifeBarItem[] items = new LifeBarItem[MaxLives];

        /// <summary>
        /// One screen position per slot; the constructor reads one entry per item, so this must
        /// hold at least MaxLives entries.
        /// </summary>
        public static readonly Vector2[] LivesPositions = new [] {
            new Vector2(360, 508),
            new Vector2(315, 468),
            new Vector2(265, 445),
            new Vector2(210, 440),
            new Vector2(152, 450)
        };

        #endregion

        #region Properties

        public LifeBarItem[] Items
        {
            get { return items; }
        }

        /// <summary>
        /// A slot that is still turning on already counts as a life, while one that is turning off
        /// no longer does.
        /// </summary>
        public int LifeCount
        {
            get
            {
                int lifeCount = 0;

                for (int i = 0; i < this.items.Length; i++)
                {
                    if (this.items[i].State == LifeBarItemState.On || 
                        this.items[i].State == LifeBarItemState.TurningOn)
                    {
                        lifeCount++;
                    }
                }

                return lifeCount;
            }
        }

        #endregion

        #region Initialization

        public LifeBar()
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                this.items[i] = new LifeBarItem();
                this.items[i].Position = LivesPositions[i];
            }

            this.Reset();
        }

        #endregion

        #region Reset

        /// <summary>
        /// Sets states directly with no fade: the first InitialLives slots become On and the rest
        /// Off.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                if (i < LifeBar.InitialLives)
                {
                    this.items[i].State = LifeBarItemState.On;
                } 
                else 
                {
                    this.items[i].State = LifeBarItemState.Off;
                }
            }
        }

        #endregion

        #region Update

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < this.items.Length; i++)
            {
                this.items[i].Update(gameTime);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Turns on the lowest free slot, meaning Off or fading out, and returns its index. When
        /// all five are lit, nothing changes and the last index is returned. Example: with slots 0
        /// and 1 lit, this turns on slot 2 and returns 2.
        /// </summary>
        public int AddLife()
        {
            int newLifeIndex = this.GetNewLifeIndex();

            if (newLifeIndex == -1) 
            {
                return this.items.Length - 1;
            } 
            else 
            {
                this.items[newLifeIndex].TurnOn();
                return newLifeIndex;
            }
        }

        /// <summary>
        /// Same lookup as AddLife but with no state change, so the target slot can be read before
        /// the life is added.
        /// </summary>
        public int GetIndexForFlyingLife()
        {
            int newLifeIndex = this.GetNewLifeIndex();

            if (newLifeIndex == -1) 
            {
                return this.items.Length - 1;
            } 
            else 
            {
                return newLifeIndex;
            }
        }

        /// <summary>
        /// Lives are taken from the highest lit slot downward, the reverse of AddLife filling from
        /// the lowest. Example: with slots 0–2 lit, slot 2 starts turning off and 2 is returned.
        /// When no slot is lit, it returns -1 and changes nothing.
        /// </summary>
        public int UseLife()
        {
            int lifeIndex = -1;

            for (int i = this.items.Length - 1; i >= 0; i--)
            {
                if (this.items[i].State == LifeBarItemState.On || 
                    this.items[i].State == LifeBarItemState.TurningOn)
                {
                    lifeIndex = i;
                    break;
                }
            }

            if (lifeIndex == -1) 
            {
                return -1;
            }

            this.items[lifeIndex].TurnOff();
            return lifeIndex;
        }

        #endregion
        
        #region Auxiliar Methods

        /// <summary>
        /// First slot from index 0 that is Off or TurningOff, or -1 when every slot is On or
        /// TurningOn.
        /// </summary>
        private int GetNewLifeIndex()
        {
            int firstTurnedOffLife = -1;

            for (int i = 0; i < this.items.Length; i++)
            {
                if (this.items[i].State == LifeBarItemState.Off || this.items[i].State == LifeBarItemState.TurningOff)
                {
                    firstTurnedOffLife = i;
                    break;
                }
            }
            
            return firstTurnedOffLife;
        }

        #endregion
    }
}
