/*
 * Holds the list of running board animations and drives them every frame. Each Start method builds
 * one animation and hands it to AddAnimation, which subscribes to its Stopped event, adds it and
 * starts it. Removal happens only through that event. Update first advances the static particle
 * state of each animation type, then updates each running instance. It walks a snapshot array,
 * because an instance that stops during its own update is removed from the live list at once.
 * Enumerating the class walks the live list directly.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Selnozo.Source.Model.Engine;

namespace Selnozo.Source.Model.Animations
{
    public class GameBoardAnimations : IEnumerable<BoardAnimation>
    {
        List<BoardAnimation> animations = new List<BoardAnimation>();

        public GameBoardAnimations()
        {
        }

        public void Update(GameTime gameTime)
        {
            // The static updates run every frame, even when no instance of that type is active.
            // Shared emitters therefore keep advancing after the animation that fired them has
            // stopped and been removed.
            BreakingAnimation.UpdateStatic(gameTime);
            BombAnimation.UpdateStatic(gameTime);
            FlyingLifeAnimation.UpdateStatic(gameTime);
            UsingLifeAnimation.UpdateStatic(gameTime);
            TectonicAnimation.UpdateStatic(gameTime);
            DrillAnimation.UpdateStatic(gameTime);
            LightningAnimation.UpdateStatic(gameTime);
            BlockerBreakingAnimation.UpdateStatic(gameTime);
            LifeEarnedAnimation.UpdateStatic(gameTime);
            ColorizerAnimation.UpdateStatic(gameTime);
            GameWinAnimation.UpdateStatic(gameTime);
            StopperAnimation.UpdateStatic(gameTime);

            // Stopped handlers remove entries from the list while this loop runs; walking a List
            // directly would throw InvalidOperationException on the next step.
            BoardAnimation[] animationsArray = animations.ToArray();
            foreach (var anim in animationsArray)
            {
                if (anim != null)
                    anim.Update(gameTime);
            }
        }
        

        /// <summary>
        /// Compares exact runtime types, so a subclass does not count: asking for
        /// typeof(BoardAnimation) returns false while only a ColorizerAnimation runs.
        /// </summary>
        public bool IsTypeActive(System.Type animationType)
        {
            foreach (BoardAnimation anim in animations)
            {
                if (anim != null)
                {
                    if (anim.GetType() == animationType)
                        return true;
                }
            }

            return false;
        }

        public void StartBreakingAnimation(GameTime gameTime, List<Marble> marblesToBreak)
        {
            AddAnimation(new BreakingAnimation(marblesToBreak), gameTime);
        }

        public void StartGameWinAnimation(GameTime gameTime)
        {
            AddAnimation(new GameWinAnimation(), gameTime);
        }

        public void StartBlockerBreakingAnimation(GameTime gameTime, List<Marble> marblesToBreak)
        {
            AddAnimation(new BlockerBreakingAnimation(marblesToBreak), gameTime);
        }

        public void StartLightningAnimation(GameTime gameTime, Vector2 startingPosition)
        {
            AddAnimation(new LightningAnimation(startingPosition), gameTime);
        }

        public void StartStopperAnimation(GameTime gameTime, Vector2 startingPosition)
        {
            AddAnimation(new StopperAnimation(startingPosition), gameTime);
        }

        public void StartDrillAnimation(GameTime gameTime, GamePlayLogic gameplayLogic, List<Marble> marblesToDrill)
        {
            AddAnimation(new DrillAnimation(gameplayLogic, marblesToDrill), gameTime);
        }

        public void StartColorizerAnimation(GameTime gameTime, Vector2 startingPosition, MarbleColor color)
        {
            AddAnimation(new ColorizerAnimation(startingPosition,color), gameTime);
        }

        public void StartBombAnimation(GameTime gameTime, Vector2 startingPosition)
        {
            AddAnimation(new BombAnimation(startingPosition), gameTime);
        }

        public void StartTectonicChargeAnimation(GameTime gameTime, Vector2 startingPosition)
        {
            AddAnimation(new TectonicAnimation(startingPosition), gameTime);
        }

        public void StartPopupScoreAnimation(GameTime gameTime, Vector2 startingPosition, Color color, int score)
        {
            AddAnimation(new PopupScoreAnimation(score, startingPosition, color), gameTime);
        }

        public void StartCheerMessageAnimation(GameTime gameTime, Vector2 startingPosition, Color color, string message)
        {
            AddAnimation(new CheerMessageAnimation(message, startingPosition, color), gameTime);
        }

        public void StartBoardFillAnimation(GameTime gameTime, LogicalGameBoard board)
        {
            AddAnimation(new BoardFillAnimation(board), gameTime);
        }

        public void StartBoardClearAnimation(GameTime gameTime, LogicalGameBoard board, Marble[] nextRow)
        {
            AddAnimation(new BoardClearAnimation(board, nextRow), gameTime);
        }

        public void StartBoardDestroyAnimation(GameTime gameTime, GamePlayLogic gameplay, int height)
        {
            AddAnimation(new BoardDestroyAnimation(gameplay, height), gameTime);
        }
        
        public void StartFlyingLifeAnimation(GameTime gameTime, Vector2 startPos, Vector2 endPos, System.EventHandler<AnimationStoppedEventArgs> onStopped)
        {
            FlyingLifeAnimation animation = new FlyingLifeAnimation(startPos, endPos);
            AddAnimation(animation, gameTime);
            // The caller's handler is attached after OnAnimationStopped. Handlers run in
            // subscription order, so when the animation stops it has already left the list before
            // the caller hears of it.
            animation.Stopped += onStopped;
        }

        public void StartLifeEarnedAnimation(GameTime gameTime, Vector2 startPos)
        {
            AddAnimation(new LifeEarnedAnimation(startPos), gameTime);
        }

        public void StartUsingLifeAnimation(GameTime gameTime, GamePlayLogic gameplay, Vector2 start, Vector2 end)
        {
            AddAnimation(new UsingLifeAnimation(gameplay, start, end), gameTime);
        }
        

        /// <summary>
        /// Yields from the live list, so an animation stopping or starting while a caller
        /// enumerates makes the next step throw.
        /// </summary>
        public IEnumerator<BoardAnimation> GetEnumerator()
        {
            foreach (var animation in animations)
            {
                yield return animation;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var animation in animations)
            {
                yield return animation;
            }
        }

        void AddAnimation(BoardAnimation animation, GameTime gameTime)
        {
            // The handler is subscribed and the animation added before Start, so an animation that
            // stops right away is still removed.
            animation.Stopped += new System.EventHandler<AnimationStoppedEventArgs>(OnAnimationStopped);
            animations.Add(animation);
            animation.Start(gameTime);
        }

        void RemoveAnimation(BoardAnimation animation)
        {
            // A fresh delegate still unsubscribes, because delegates compare equal when they share
            // the same target and method.
            animation.Stopped -= new System.EventHandler<AnimationStoppedEventArgs>(OnAnimationStopped);
            // List.Remove drops only the first match and does nothing if the animation is absent.
            animations.Remove(animation);
        }

        void OnAnimationStopped(object sender, AnimationStoppedEventArgs e)
        {
            // Senders that are not BoardAnimation are ignored.
            if (sender is BoardAnimation)
            {
                var animation = sender as BoardAnimation;
                RemoveAnimation(animation);
            }
        }
    }
}
