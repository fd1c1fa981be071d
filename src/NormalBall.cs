/*
 * Concrete ball that fades in, drifts, spins and bounces, and steps through its own shuffled
 * palette each time it is clicked. Awake caches the renderers and the material and hides the ball.
 * Init then places, sizes and colors it and starts a fade of about one second, which Update
 * advances. A click arrives as OnMouseDown or as the OnTouchUp message; if the ball is
 * interactable, it plays a sound, takes the next color and raises BallClicked. While the invert
 * flag is set, every color picked comes back inverted.
 */
using System;
using ColorfulBalls.Utils;
using UnityEngine;

public class NormalBall : Ball
{
    private SpriteRenderer _spriteRendererChild;
    private Material _material;

    private bool _fadingIn;
    private float _fadeTime;
    private Color[] _shuffledColorArray;
    private int _currentColorIndex;
    private bool _invertColor;

    public override event Action BallClicked;

    protected override void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _spriteRendererChild = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>();

        _material = _spriteRenderer.material;
        // Starts at -1 so that the first GetRandomColor call advances to index 0.
        _currentColorIndex = -1;
        HideBallForNextRound();
    }

    public override void Init(Vector2 randomPosition, Vector2 direction, float speed, float size, Sprite sprite = null)
    {
        _spriteRenderer.sprite = sprite;

        transform.position = new Vector3(randomPosition.x, randomPosition.y, this.transform.position.z);
        transform.localScale = new Vector3(size, size, size);

        _direction = direction;
        _speed = speed;

        _shuffledColorArray = ColorBank.GetCopyOfColorArray();
        ShuffleColorArray();
        SetNewColor(GetRandomColor());

        _fadingIn = true;
        _fadeTime = 0;
        _invertColor = false;
        
        transform.Rotate(0, 0, UnityEngine.Random.Range(0, 360));

    }

    protected override void Update()
    {
        if (!this.enabled)
        {
            return;
        }

        FadeInIfFading();

        transform.Translate(_direction * _speed * Time.deltaTime, Space.World);
        // The spin follows the horizontal direction at 50 degrees per second per unit of x, so it
        // reverses when the ball bounces off a side wall.
        transform.Rotate(0, 0, _direction.x * 50 * Time.deltaTime, Space.Self);

        CheckHitBorders();
    }

    public void HideBallForNextRound()
    {
        if (_invertColor)
        {
            InvertColor(false);
        }
        
        this._material.SetFloat("_Fade", 0);
        _spriteRendererChild.color = new Color(0,0,0,0);
    }

    private void FadeInIfFading()
    {
        if (_fadingIn)
        {
            _fadeTime += Time.deltaTime;
            // The last frame can overshoot 1, e.g. 0.6 plus a 0.45 frame stops the fade with _Fade
            // set to 1.05.
            if (_fadeTime >= 1)
            {
                _fadingIn = false;
            }

            this._material.SetFloat("_Fade", _fadeTime);
            // The child sprite's alpha lags the fade by 0.39, so it stays at or below zero for the
            // first 0.39 seconds and ends near 0.61.
            _spriteRendererChild.color = new Color(0,0,0,_fadeTime - 0.39f);
        }
    }

    public void InvertColor(bool active)
    {
        _invertColor = active;
        // Inverts the current color whether active is true or false; HideBallForNextRound passes
        // false to undo an earlier inversion.
        SetNewColor(InvertColorUtil.InvertColor(_color));
    }

    protected override void DetectClickOnBall()
    {
        if (Input.GetMouseButtonDown(0))
        {
            SoundManager.PlaySoundRandomPitch(SoundManager.Sound.NormalBallClicked);
            SetNewColor(GetRandomColor());
            BallClicked?.Invoke();
        }
    }

    protected void OnMouseDown()
    {
        if (!_isInteractable)
        {
            return;
        }

        DetectClickOnBall();
    }

    protected override void OnTouchUp()
    {
        if (!_isInteractable)
        {
            return;
        }

        DetectClickOnBall();
    }

    private void ShuffleColorArray()
    {
        // Fisher-Yates shuffle; because the integer Range excludes its maximum, i + 1 lets an
        // element keep its place.
        for (int i = _shuffledColorArray.Length - 1; i > 0; i--)
        {
            var randomIndex = UnityEngine.Random.Range(0, i + 1);
            
            var temp = _shuffledColorArray[i];
            
            _shuffledColorArray[i] = _shuffledColorArray[randomIndex];
            _shuffledColorArray[randomIndex] = temp;
        }
    }

    public void SetRandomColorDifferentThanColor(Color color)
    {
        Color randomColor;
        // Advances the shared color cursor until the pick differs from color, so a match costs one
        // extra step through the shuffled order.
        do
        {
            randomColor = GetRandomColor();
        } while (randomColor == color);

        SetNewColor(randomColor);
    }

    private Color GetRandomColor()
    {
        _currentColorIndex++;
        // Wraps around, so colors repeat in the same shuffled order; with 5 colors, the sixth pick
        // returns index 0 again.
        if (_currentColorIndex >= _shuffledColorArray.Length)
        {
            _currentColorIndex = 0;
        }

        Color selectedColor = _shuffledColorArray[_currentColorIndex];

        if (_invertColor)
        {
            selectedColor = InvertColorUtil.InvertColor(_shuffledColorArray[_currentColorIndex]);
        }

        return selectedColor;
    }

    public override void DestroyBall()
    {
        Destroy(this);
    }
}
