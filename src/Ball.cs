/*
 * Base for moving, clickable balls: it keeps the color, direction, speed and interactable flag,
 * and bounces a ball off the board edges by flipping one component of its direction. Subclasses
 * set up the ball in Init, move it in Update, handle clicks, and call CheckHitBorders after each
 * move. The border tests read BoardLimitsHelper.BoardLimits, so those limits must be initialised
 * before any ball moves.
 */
using System;
using ColorfulBalls.Utils;
using UnityEngine;

/**
 * abstract class purpose is to add all shared functionality for balls, avoiding repetitive code protecting DRY
 * and allowing new behaviors without changing the current code
 * Interfaces only was not strong enough to guarantee DRY because we need all the balls to initialize the same
 */
public abstract class Ball : MonoBehaviour
{
    /// <summary>
    /// Assigned by the subclass in Awake; SetNewColor writes to it, so it must be set before any
    /// color change.
    /// </summary>
    protected SpriteRenderer _spriteRenderer;
    protected Color _color;
    protected Vector2 _direction;
    protected float _speed;
    protected bool _isInteractable;

    public abstract event Action BallClicked;

    /// <summary>
    /// Turns off both the GameObject and this component; NormalBall's Update also checks enabled
    /// and returns early.
    /// </summary>
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        this.enabled = active;
    }

    public void SetInteractable(bool isInteractable)
    {
        _isInteractable = isInteractable;
    }

    public Color GetColor()
    {
        return _color;
    }

    public void SetNewColor(Color color)
    {
        _color = color;
        SetRendererColor(_color);
    }

    private void SetRendererColor(Color color)
    {
        _spriteRenderer.color = color;
    }

    /// <summary>
    /// Half the x scale is used as the world radius, e.g. a scale of 0.8 gives 0.4, so the ball
    /// bounces when its centre comes within 0.4 of a wall.
    /// </summary>
    protected float Radius
    {
        get { return transform.localScale.x / 2f; }
    }

    protected bool HitBottomBorder()
    {
        // Flips only while the ball moves toward the wall, so a ball already past the edge turns
        // back once instead of flipping again every frame.
        if (_direction.y < 0 && transform.position.y < BoardLimitsHelper.BoardLimits.bottomLeft.y + Radius)
        {
            _direction.y = -_direction.y;
            return true;
        }

        return false;
    }

    protected bool HitTopBorder()
    {
        if (_direction.y > 0 && transform.position.y > BoardLimitsHelper.BoardLimits.topRight.y - Radius)
        {
            _direction.y = -_direction.y;
            return true;
        }

        return false;
    }

    protected bool HitLeftBorder()
    {
        if (_direction.x < 0 && transform.position.x < BoardLimitsHelper.BoardLimits.bottomLeft.x + Radius)
        {
            _direction.x = -_direction.x;
            return true;
        }

        return false;
    }

    protected bool HitRightBorder()
    {
        if (_direction.x > 0 && transform.position.x > BoardLimitsHelper.BoardLimits.topRight.x - Radius)
        {
            _direction.x = -_direction.x;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The return values are ignored; in a corner both axes can flip in the same frame.
    /// </summary>
    protected void CheckHitBorders()
    {
        HitBottomBorder();
        HitTopBorder();
        HitLeftBorder();
        HitRightBorder();
    }

    public abstract void Init(Vector2 randomPosition, Vector2 direction, float speed, float size, Sprite sprite = null);
    protected abstract void Awake();
    protected abstract void Update();
    protected abstract void OnTouchUp();
    protected abstract void DetectClickOnBall();
    public abstract void DestroyBall();
}
