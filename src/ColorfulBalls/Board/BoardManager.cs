/*
 * Builds and tracks each round's set of normal balls and the time-counter HUD. Init stores the
 * pooler, lays out the first board and creates the HUD, so it must run before any other public
 * method; ReloadBoard repeats the layout for later rounds. Each layout hides the previous balls,
 * draws a level-scaled count from the pool, randomizes each ball, orders them in depth by size and
 * then caps how many carry the objective color. The other public methods read or broadcast to the
 * shared ball list, and DestroyEntities tears down both the balls and the HUD.
 */
using System.Collections.Generic;
using ColorfulBalls.ObjectPools;
using ColorfulBalls.Randomizers;
using UnityEngine;

namespace ColorfulBalls.Board
{
    public class BoardManager : MonoBehaviour
    {
        public NormalBallRandomizer ballRandomizer;
        private ObjectPooler _objectPooler;
        /// <summary>
        /// Live list of the current round's balls; it is emptied on every relayout, sorted in place
        /// by size, and GetBallsList hands out this same reference.
        /// </summary>
        private List<NormalBall> _ballsPool;

        /// <summary>
        /// Upper limits on the two bounds of the per-level ball count, so a board never holds more
        /// than 8 balls, the largest case in the cap table below.
        /// </summary>
        private readonly int _maxOffsetMinBalls = 6;
        private readonly int _maxOffsetMaxBalls = 8;

        public GameObject hudTimeCounter;
        private HudTimeCounter _hudTimeCounterInstance;

        public void Init(Color color, int level, ObjectPooler objectPooler)
        {           
            _objectPooler = objectPooler;
            // The list is never null here, so on the first layout the hide-and-clear step just
            // iterates an empty list.
            _ballsPool = new List<NormalBall>();
            LayoutBallsOnBoard(color, level);

            // PrintToTimeCounter, HideTimeCounter, InvertColor, ReloadBoard and DestroyHud all use
            // this instance.
            _hudTimeCounterInstance = Instantiate(hudTimeCounter).GetComponent<HudTimeCounter>();
            _hudTimeCounterInstance.Init();
            _hudTimeCounterInstance.PaintWinningColor(color);
        }

        public void PrintToTimeCounter(string time)
        {
            _hudTimeCounterInstance.PrintToTimeCounter(time);
        }

        public void HideTimeCounter()
        {
            _hudTimeCounterInstance.HideTime();
        }

        private void LayoutBallsOnBoard(Color color, int level)
        {
            int totalBallsOnBoard;
            if (_ballsPool != null)
            {
                // Needed to avoid bug with swipe, MANDATORY to solve bug.
                foreach (NormalBall ball in _ballsPool)
                {
                    ball.HideBallForNextRound();
                }
                ClearCurrentBalls();
            }
            totalBallsOnBoard = SpawnTotalBallsPerLevel(level);

            foreach (GameObject ballGameObject in _objectPooler.SpawnMultipleFromPool("normal_ball", totalBallsOnBoard))
            {
                NormalBall ball = ballGameObject.GetComponent<NormalBall>();
                ballRandomizer.RandomizeBetweenBorders(ball, level);
                _ballsPool.Add(ball);
                ball.SetActive(true);
            }

            // Sorting must come before the color cap, because the cap recolors matching balls in
            // list order, so the smallest matches are changed first.
            SetLayersByBallSize();
            SetMaxAllowedBallsOnBoardWithObjectiveColor(GetMaxAllowedBallsOnBoardWithObjectiveColor(), color);
        }

        private int SpawnTotalBallsPerLevel(int level)
        {
            // Example: level 50 gives min (int)(2.5 + 1.73) = 4 and max (int)(3.5 + 1.65) = 5, so
            // 4 or 5 balls; level 10 gives 2 and 2, so exactly 2; by level 100 the caps give 6 to
            // 8.
            int minOffset = (int)(0.05f * level + 1.73f);
            if (minOffset >= _maxOffsetMinBalls)
            {
                minOffset = _maxOffsetMinBalls;
            }

            int maxOffset = (int)(0.07f * level + 1.65f);
            if (maxOffset >= _maxOffsetMaxBalls)
            {
                maxOffset = _maxOffsetMaxBalls;
            }

            // The int overload of Random.Range excludes its upper bound, so the + 1 makes
            // maxOffset itself reachable.
            return Random.Range(minOffset, maxOffset + 1);
        }

        private void SetLayersByBallSize()
        {
            // Ascending by x scale; List.Sort is not stable, so balls of equal scale may end in
            // either order.
            _ballsPool.Sort(delegate (NormalBall a, NormalBall b) {
                return a.transform.localScale.x.CompareTo(b.transform.localScale.x);
            });

            int index = 0;
            foreach (NormalBall ball in _ballsPool)
            {
                // z becomes the ball's size rank: the smallest ball gets 0 and the largest gets
                // count - 1, while x and y are kept.
                ball.transform.position = new Vector3(ball.transform.position.x, ball.transform.position.y, index);
                index++;
            }
        }

        private void SetMaxAllowedBallsOnBoardWithObjectiveColor(int allowedTotalOfBalls, Color color)
        {
            int totalColors = 0;
            foreach (NormalBall ball in _ballsPool)
            {
                if (color == ball.GetColor())
                {
                    totalColors++;
                }
            }

            // Example: 6 balls allow 2; if 4 match the objective color, the first two matches in
            // size order are recolored and the loop stops at 2.
            if (totalColors > allowedTotalOfBalls)
            {
                foreach (NormalBall ball in _ballsPool)
                {
                    if (color == ball.GetColor())
                    {
                        ball.SetRandomColorDifferentThanColor(color);
                        // Each recolor counts as removing one match, and the check below stops
                        // recoloring once the count is within the limit.
                        totalColors--;
                    }
                    if (totalColors <= allowedTotalOfBalls)
                    {
                        break;
                    }
                }
            }
        }

        private int GetMaxAllowedBallsOnBoardWithObjectiveColor()
        {
            // For 1 to 8 balls the limit is (n - 1) / 2 in integer division, e.g. 5 balls allow 2;
            // an empty board or more than 8 balls falls to the default of 0.
            switch (TotalBallsOnBoard())
            {
                case 1:
                    return 0;
                case 2:
                    return 0;
                case 3:
                    return 1;
                case 4:
                    return 1;
                case 5:
                    return 2;
                case 6:
                    return 2;
                case 7:
                    return 3;
                case 8:
                    return 3;
                default:
                    return 0;    
            }
        }

        /// <summary>
        /// Only deactivates the balls, unlike DestroyBallEntitiesFromBallsPool, which calls
        /// DestroyBall on each.
        /// </summary>
        private void ClearCurrentBalls()
        {
            if (_ballsPool != null)
            {
                foreach (NormalBall ball in _ballsPool)
                {
                    ball.SetActive(false);
                }

                _ballsPool.Clear();
            }
        }

        public void ReloadBoard(Color color, int level)
        {
            LayoutBallsOnBoard(color, level);
            // Repaints the HUD with the color passed for this round.
            _hudTimeCounterInstance.PaintWinningColor(color);
        }

        public void SetInteractabilityOnBoardEntities(bool isInteractable)
        {
            foreach (var ball in _ballsPool)
            {
                ball.SetInteractable(isInteractable);
            }
        }

        public List<NormalBall> GetBallsList()
        {
            return _ballsPool;
        }

        public int TotalBallsOnBoard()
        {
            return _ballsPool.Count;
        }

        public bool DoAllBallsMatchWinningColor(Color color)
        {
            // An empty board returns true.
            foreach (NormalBall ball in _ballsPool)
            {
                if (ball.GetColor() != color)
                {
                    return false;
                }
            }

            return true;
        }

        public void InvertColor(bool active)
        {
            _hudTimeCounterInstance.InvertColor();
            foreach (NormalBall ball in _ballsPool)
            {
                ball.InvertColor(active);
            }
        }

        private void DestroyBallEntitiesFromBallsPool()
        {
            foreach(var ball in _ballsPool)
            {
                ball.DestroyBall();
            }
            _ballsPool.Clear();
        }

        private void DestroyHud()
        {
            _hudTimeCounterInstance.Destroy();
            _hudTimeCounterInstance = null;
        }

        /// <summary>
        /// Leaves the HUD field null, so Init must run again before any HUD method or ReloadBoard
        /// is called.
        /// </summary>
        public void DestroyEntities()
        {
            DestroyBallEntitiesFromBallsPool();
            DestroyHud();
        }
    }
}
