using System;
using ColorfulBalls.Utils;
using UnityEngine;

namespace ColorfulBalls.Entitites
{
    /// <summary>
    /// A ball that comes in from outside the board; a click on it costs time and hides it.
    /// </summary>
    public class ExplosionBall : Ball
    {
        public override event Action BallClicked;

        /// <summary>
        /// Its colour is the one the prefab gives its renderer.
        /// </summary>
        protected override void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            _color = _spriteRenderer.color;
        }

        /// <summary>
        /// Keeps the prefab's sprite and depth.
        /// </summary>
        public override void Init(Vector2 randomPosition, Vector2 direction, float speed, float size, Sprite sprite = null)
        {
            transform.position = new Vector3(randomPosition.x, randomPosition.y, transform.position.z);
            transform.localScale = new Vector3(size, size, size);

            _direction = direction;
            _speed = speed;
        }

        protected override void Update()
        {
            transform.Translate(_direction * _speed * Time.deltaTime, Space.World);
            CheckHitBorders();
        }

        /// <summary>
        /// Shows the inverted colour while active and the normal one otherwise, so a repeated call
        /// does not flip it back.
        /// </summary>
        public void InvertColor(bool active)
        {
            _spriteRenderer.color = active ? InvertColorUtil.InvertColor(_color) : _color;
        }

        protected override void DetectClickOnBall()
        {
            if (Input.GetMouseButtonDown(0))
            {
                SoundManager.PlaySound(SoundManager.Sound.ExplosionBallClicked);
                BallClicked?.Invoke();
                SetActive(false);
            }
        }

        protected void OnMouseDown()
        {
            if (_isInteractable)
            {
                DetectClickOnBall();
            }
        }

        protected override void OnTouchUp()
        {
            if (_isInteractable)
            {
                DetectClickOnBall();
            }
        }

        /// <summary>
        /// Removes only this component. The GameObject stays.
        /// </summary>
        public override void DestroyBall()
        {
            Destroy(this);
        }
    }
}
