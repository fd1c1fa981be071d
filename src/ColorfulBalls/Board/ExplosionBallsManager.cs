/*
 * Schedules and places up to three explosion balls per round. InitExplosionBallsManager takes a
 * fixed set from the pooler once, hides them and starts a countdown. ActivateExplosionBalls
 * subtracts Time.deltaTime on each call, so it is driven once per frame, and after the countdown
 * passes zero it lays out a level-scaled number of balls a single time until PrepareExplosionBalls
 * rearms it. The other methods broadcast interactability, visibility or inversion to the whole
 * set.
 */
using System.Collections.Generic;
using ColorfulBalls.Entitites;
using ColorfulBalls.ObjectPools;
using ColorfulBalls.Randomizers;
using UnityEngine;

namespace ColorfulBalls.Board
{
    public class ExplosionBallsManager : MonoBehaviour
    {
        private ObjectPooler _objectPooler;

        /// <summary>
        /// Size of the pool; a layout activates at most this many entries.
        /// </summary>
        private readonly int _maxExplosionBalls = 3;
        public ExplosionBallRandomizer _explosionBallRandomizer;
        private List<ExplosionBall> _explosionBallsPool;

        private readonly int _minTimeToActivateExplosionBalls = 2;
        private readonly int _maxTimeToActivateExplosionBalls = 4;
        /// <summary>
        /// Seconds until the layout fires; it keeps dropping after firing, which has no effect
        /// because of the flag below.
        /// </summary>
        private float _explosionBallsTimeCounter;
        private bool _explosionBallsCalled = false;

        public void InitExplosionBallsManager(ObjectPooler objectPooler)
        {
            _objectPooler = objectPooler;

            _explosionBallsPool = new List<ExplosionBall>();
            foreach (var explosionBallGameObject in _objectPooler.SpawnMultipleFromPool("explosion_ball"
                                                                    , _maxExplosionBalls))
            {
                ExplosionBall explosionBall = explosionBallGameObject.GetComponent<ExplosionBall>();
                explosionBall.SetActive(false);
                _explosionBallsPool.Add(explosionBall);
            }
            PrepareExplosionBalls();
        }

        public void PrepareExplosionBalls()
        {
            _explosionBallsCalled = false;
            // Uses the int overload, so the delay is 2 or 3 whole seconds.
            _explosionBallsTimeCounter = Random.Range(_minTimeToActivateExplosionBalls
                                                    , _maxTimeToActivateExplosionBalls);
        }

        public void ActivateExplosionBalls(int level)
        {
            _explosionBallsTimeCounter -= Time.deltaTime;
            // The flag makes the layout fire once per PrepareExplosionBalls call.
            if (!_explosionBallsCalled && _explosionBallsTimeCounter < 0)
            {
                LayoutExplosionBallOnBoard(level);
            }
        }

        public void LayoutExplosionBallOnBoard(int level)
        {
            _explosionBallsCalled = true;
            int maxExplosionBallsPerLevel = _maxExplosionBalls;
            if (level < 100)
            {
                // Truncation toward zero: level 30 gives 0.92, so 0; level 61 gives 1; level 91
                // gives 2; levels 95 to 99 and 100 or above give 3.
                maxExplosionBallsPerLevel = (int)(0.033f * level - 0.07f);
            }
            // Draws max - 1 or max, so level 30 draws -1 or 0 and level 100 draws 2 or 3; zero or
            // a negative count skips the loop, and at most 3 entries are ever used.
            int rangeOfBalls = Random.Range(maxExplosionBallsPerLevel - 1, maxExplosionBallsPerLevel + 1);

            for (int i = 0; i < rangeOfBalls; i++)
            {
                // Only the first rangeOfBalls entries are placed and shown; the rest keep their
                // current state.
                _explosionBallRandomizer.RandomizeExplosionBallOutsideBorders(_explosionBallsPool[i]);
                _explosionBallsPool[i].SetActive(true);
            }
        }

        public void SetInteractabilityOnExplosionBalls(bool isInteractable)
        {
            foreach (var explosionBall in _explosionBallsPool)
            {
                explosionBall.SetInteractable(isInteractable);
            }
        }

        public void HideAllExplosionBalls()
        {
            if (_explosionBallsPool != null)
            {
                foreach (ExplosionBall explosionBall in _explosionBallsPool)
                {
                    explosionBall.SetActive(false);
                }
            }
        }

        public void InvertColor(bool active)
        {
            foreach (ExplosionBall explosionBall in _explosionBallsPool)
            {
                explosionBall.InvertColor(active);
            }
        }
    }
}
