/*
 * Animates one card's visible sprite along scripted flights chosen by a CARD_DIRECT value: a jump,
 * a rain-like fall, a corner spiral, a bouncing shot and a staged fly-out. Init must be called
 * first with the owning CCard and the transform that actually moves. PlayDirect stores the kind
 * and starts the matching coroutine, keeping it in _directProc so Stop can halt it. Each flight
 * ends by hiding the moving transform, usually spawning a pooled effect, and calling
 * CardManager.CheckDirectComplete; Reset restores the transform for reuse. Static arrays and flags
 * are shared by every instance, so all cards read the same depths, waypoints and direction from
 * them.
 */
using UnityEngine;
using System.Collections;

public class CardDirect : MonoBehaviour
{
    public CARD_DIRECT _currentDirect { get; private set; }

    private Transform _transform;
    private Transform _moveTransform;
    private CCard _card;

    private IEnumerator _directProc;
    private Vector3 _tempVector;

    /// <summary>
    /// Shared by every card. Entries 0-9 give the depth used while rising for each scale bucket in
    /// RainShowerProc, and entries 10-19 the depth used while falling. Each use lowers the entry by
    /// 5, so the next card in that bucket gets a different depth.
    /// </summary>
    public static int[] _depth_2 = new int[20];
    private float _speed;
    private float _rotSpeed;
    private Vector3 _startPos_1;
    private Vector3 _midPos_1;
    private Vector3 _endPos_1;
    /// <summary>
    /// Colour multiplier per scale bucket in RainShowerProc. Bucket 0 (smallest cards) is darkened
    /// to 0.7 and bucket 9 (largest) keeps full brightness.
    /// </summary>
    public static float[] _alpha_2 = new float[] { 0.7f, 0.74f, 0.77f, 0.8f, 0.84f, 0.87f, 0.9f, 0.94f, 0.97f, 1.0f };
    private Vector3 _startPos_2;
    private Vector3 _endPos_2;
    private float _speed_2;

    private static Quaternion _startRot_4 = Quaternion.identity;
    private Vector3 _startPos_4;
    private Vector3 _endPos_4;
    private float _speed_4;
    private int _index_4;
    /// <summary>
    /// Private copy of the four corner targets. It is shrunk by 0.8 after each corner, so the path
    /// spirals inward.
    /// </summary>
    private Vector3[] _tempEndPos = new Vector3[4];
    /// <summary>
    /// Starting speed of each RotCornerProc leg, and also the amount its speed grows per second.
    /// </summary>
    private float _tempSpeed = 1.27f;
    /// <summary>
    /// Shared by all cards. When true, corners are visited in increasing index order and the card
    /// spins around +Z; when false, in decreasing order around -Z.
    /// </summary>
    public static bool _isRight;

    private Vector3 _center_5;

    private Vector3 _startPos_3;
    private float _speed_3;
    private float _speed5 = 0.2f;
    /// <summary>
    /// One route per outer index 0-3. SpeedProc moves through waypoints 0-4 of _endPos_3 and reads
    /// entries 1-4 of _scale_3 and _alpha_3, so each inner array needs at least five entries.
    /// </summary>
    public static Vector3[][] _endPos_3 = new Vector3[4][];
    public static float[][] _scale_3 = new float[4][];
    public static float[][] _alpha_3 = new float[4][];

    private void Awake()
    {
        _transform = transform;
    }

    /// <summary>
    /// Must run before any other call, since every direct and Reset go through _moveTransform and
    /// _card.
    /// </summary>
    public void Init( CCard card, Transform moveTransform )
    {
        _card = card;
        _moveTransform = moveTransform;
    }

    /// <summary>
    /// Undoes the end state of a finished direct, which deactivates _moveTransform and may leave it
    /// moved or spun. localScale is not restored here.
    /// </summary>
    public void Reset()
    {
        _moveTransform.gameObject.SetActive( true );
        _moveTransform.localPosition = Vector3.zero;
        _moveTransform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// _directProc remembers only the most recently started coroutine, and that is the one Stop
    /// halts.
    /// </summary>
    public void PlayDirect( CARD_DIRECT direct, params object[] args )
    {
        _currentDirect = direct;

        Play( args );
    }

    private void Play( params object[] args )
    {
        // SPEED and ROT_CORNER read args[0] as a boxed int (a route index and a start corner); the
        // other kinds ignore args. A missing or non-int argument throws.
        switch ( _currentDirect )
        {
            case CARD_DIRECT.JUMP_DISAPPEAR:
                Play_JumpDisappear();
                break;
            case CARD_DIRECT.RAIN_SHOWER:
                Play_RainShower();
                break;
            case CARD_DIRECT.SPEED:
                Play_Speed( (int)args[0] );
                break;
            case CARD_DIRECT.ROT_CORNER:
                Play_RotCorner( (int)args[0] );
                break;
            case CARD_DIRECT.SHOT:
                Play_Shot();
                break;
        }
    }

    /// <summary>
    /// Halts the running direct where it stands: the card is not hidden, no effect is spawned and
    /// CheckDirectComplete is not called.
    /// </summary>
    public void Stop()
    {
        if ( _directProc != null )
        {
            StopCoroutine( _directProc );
            _directProc = null;
        }
    }

    private void Play_JumpDisappear()
    {
        _directProc = JumpDisappearProc();
        StartCoroutine( _directProc );
    }

    private IEnumerator JumpDisappearProc()
    {
        _startPos_1 = _moveTransform.position;
        // Unity's integer Range excludes its upper bound, so x is -6..6 and the landing x is
        // -0.6..0.6.
        int x = UnityEngine.Random.Range( -6, 7 );
        int y = UnityEngine.Random.Range( -2, -7 );
        int midy = UnityEngine.Random.Range( 10, 18 );
        _endPos_1 = new Vector3( x * 0.1f, y * 0.1f, 0 );
        // The peak sits at 40% of the landing x, raised to a height of 1.0..1.7.
        _midPos_1 = new Vector3( _endPos_1.x * 0.4f, midy * 0.1f, 0 );
        _speed = 0.5f;
        // Spin rate in turns per second (multiplied by 360 below). For y = -5 it is 1.5, i.e. 540
        // degrees per second.
        _rotSpeed = ( -y - 5 ) / 3f + 1.5f;
        float rotDirection = UnityEngine.Random.Range( 0, 2 ) == 0 ? 1.0f : -1.0f;

        float fs = 0;
        while ( fs < 1 )
        {
            // fs starts by covering half the path per second, and speed grows 0.5 per second, so
            // the jump accelerates.
            fs += Time.smoothDeltaTime * _speed;
            _speed += Time.deltaTime * 0.5f;

            // Lerping the start-to-peak point toward the end with the same fs bends the path up
            // toward the peak before it drops. Lerp clamps fs, so an overshooting last step still
            // lands exactly on _endPos_1.
            _tempVector = Vector3.Lerp( _startPos_1, _midPos_1, fs );
            _moveTransform.position = Vector3.Lerp( _tempVector, _endPos_1, fs );
            _moveTransform.Rotate( Vector3.forward * rotDirection * Time.smoothDeltaTime * 360 * _rotSpeed );
            yield return null;
        }

        // The three effect pools follow CARDDIREFF_R consecutively in POOL_NAME;
        // Range(0, 3) picks one of them.
        UnitySingleton<ObjectPool>.Instance.GetObject( (POOL_NAME)( (int)POOL_NAME.CARDDIREFF_R + UnityEngine.Random.Range( 0, 3 ) ) ).SetPosition( _moveTransform.position );
        _moveTransform.gameObject.SetActive( false );

        UnitySingleton<CardManager>.Instance.CheckDirectComplete();
        _directProc = null;
    }

    private void Play_RainShower()
    {
        _directProc = RainShowerProc();
        StartCoroutine( _directProc );
    }

    private IEnumerator RainShowerProc()
    {
        // Scale is 0.5..1.5 in steps of 0.1, and the bucket counts tenths above 0.5. For example,
        // scale 1.5 gives 15 - 5 = 10, which is clamped to 9, and scale 0.5 gives 0. The clamps
        // also absorb float truncation.
        float scale = 1.0f + UnityEngine.Random.Range( -5, 6 ) * 0.1f;
        int index = (int)( scale * 10.0f ) - 5;

        index = Mathf.Min( index, 9 );
        index = Mathf.Max( index, 0 );

        int depth1 = _depth_2[index];
        // Claim this bucket's rise depth and lower it by 5 for the next card.
        _depth_2[index] -= 5;

        index += 10;
        int depth2 = _depth_2[index];
        _depth_2[index] -= 5;

        float fs = 0;
        while ( fs < 1 )
        {
            // Pause of about 0.67 seconds (1 / 1.5) before the card moves.
            fs += Time.deltaTime * 1.5f;
            yield return null;
        }

        // Rise 1 unit in 0.2 seconds (speed 5).
        _speed_2 = 5.0f;
        _startPos_2 = _moveTransform.position;

        _endPos_2 = _startPos_2;
        _endPos_2.y += 1;

        _card.SetDepth( depth1 );

        fs = 0;
        while ( fs < 1 )
        {
            fs += Time.smoothDeltaTime * _speed_2;
            _moveTransform.position = Vector3.Lerp( _startPos_2, _endPos_2, fs );
            yield return null;
        }

        _card.SetDepth( depth2 );
        // Fall speed is 1.0..1.4, so the fall takes about 0.71 to 1 second.
        _speed_2 = 1.0f + UnityEngine.Random.Range( 0, 5 ) * 0.1f;

        // Multiplying white by the bucket value scales every channel, including alpha, so alpha is
        // set back to 1 afterwards. Smaller cards therefore end up darker, not transparent. index
        // - 10 undoes the +10 used for the fall depth.
        _card._cardSpr.color = Color.white * _alpha_2[index - 10];
        _card._cardSpr.alpha = 1.0f;

        _card._numberSpr.color = _card._numSprStartColor * _alpha_2[index - 10];
        _card._numberSpr.alpha = 1.0f;

        _startPos_2 = _endPos_2;
        // A new x of -0.5..0.5 replaces the current x, so the card shifts sideways at the top
        // before falling.
        _startPos_2.x = UnityEngine.Random.Range( -5, 6 ) * 0.1f;

        _endPos_2 = _startPos_2;
        _endPos_2.y = UnityEngine.Random.Range( -2, -7 ) * 0.1f;

        // The bucket's scale is applied only for the fall; the rise keeps the card's existing
        // scale.
        _moveTransform.localScale = new Vector3( scale, scale, 1 );

        fs = 0;
        while ( fs < 1 )
        {
            fs += Time.smoothDeltaTime * _speed_2;
            _moveTransform.position = Vector3.Lerp( _startPos_2, _endPos_2, fs );
            yield return null;
        }

        UnitySingleton<ObjectPool>.Instance.GetObject( (POOL_NAME)( (int)POOL_NAME.CARDDIREFF_R + UnityEngine.Random.Range( 0, 3 ) ) ).SetPosition( _moveTransform.position );
        _moveTransform.gameObject.SetActive( false );

        UnitySingleton<CardManager>.Instance.CheckDirectComplete();
        _directProc = null;
    }

    private void Play_RotCorner( int index )
    {
        _directProc = RotCornerProc( index );
        StartCoroutine( _directProc );
    }

    private IEnumerator RotCornerProc( int index )
    {
        // CheckCornerPos has to run before the copy, since the targets come from
        // IngameUIController._cornerPos. The copy lets this card shrink its own targets without
        // changing the shared array.
        UnitySingleton<IngameUIController>.Instance.CheckCornerPos();
        for ( int i = 0; i < _tempEndPos.Length; i++ )
            _tempEndPos[i] = IngameUIController._cornerPos[i];

        _index_4 = index;

        float fs = 0;

        _speed_4 = _tempSpeed;

        _startPos_4 = _moveTransform.position;
        _endPos_4 = _tempEndPos[_index_4];

        Vector3 rotVector = _isRight ? Vector3.forward : -Vector3.forward;

        while ( fs < 1 )
        {
            fs += Time.smoothDeltaTime * _speed_4;

            _moveTransform.position = Vector3.Lerp( _startPos_4, _endPos_4, fs );
            // Spin follows the move speed, so the card turns faster as it accelerates.
            _moveTransform.Rotate( rotVector * Time.smoothDeltaTime * _speed_4 * 360.0f );

            // Speed starts at 1.27 and grows 1.27 per second, so each leg takes about 0.6 seconds
            // (1.27t + 0.635t² = 1).
            _speed_4 += Time.deltaTime * _tempSpeed;

            yield return null;
        }

        // The next four stops land at 80%, 64%, 51.2% and 40.96% of the original corners, pulling
        // the spiral toward the origin.
        for ( int i = 0; i < _tempEndPos.Length; i++ )
            _tempEndPos[i] *= 0.8f;

        _card._cardSpr.color = Color.white;
        _card._numberSpr.color = _card._numSprStartColor;

        // Snap to the exact corner with no spin, then hold for 0.1 seconds.
        _moveTransform.rotation = _startRot_4;
        _moveTransform.position = _endPos_4;
        fs = 0;
        while ( fs < 0.1f )
        {
            fs += Time.deltaTime;
            yield return null;
        }

        // Four more corners follow, wrapping 3 to 0 or 0 to 3. For example, starting at corner 2
        // with _isRight true visits 3, 0, 1, 2.
        int count = 4;

        while ( count > 0 )
        {
            fs = 0;

            if ( _isRight )
            {
                _index_4++;

                if ( _index_4 > 3 ) _index_4 = 0;
            }
            else
            {
                _index_4--;

                if ( _index_4 < 0 ) _index_4 = 3;
            }
            _startPos_4 = _moveTransform.position;
            _endPos_4 = _tempEndPos[_index_4];

            _speed_4 = _tempSpeed;

            while ( fs < 1 )
            {
                fs += Time.smoothDeltaTime * _speed_4;

                _moveTransform.position = Vector3.Lerp( _startPos_4, _endPos_4, fs );
                _moveTransform.Rotate( rotVector * Time.smoothDeltaTime * _speed_4 * 360.0f );

                _speed_4 += Time.deltaTime * _tempSpeed;

                yield return null;
            }

            _moveTransform.rotation = _startRot_4;
            _moveTransform.position = _endPos_4;
            count--;

            for ( int i = 0; i < _tempEndPos.Length; i++ )
                _tempEndPos[i] *= 0.8f;
            fs = 0;
            while ( fs < 0.1f )
            {
                fs += Time.deltaTime;
                yield return null;
            }
        }

        _startPos_4 = _moveTransform.position;
        // The last leg goes to the panel centre with the same accelerating spin.
        _endPos_4 = IngameUIController._cardPanelCenter;

        fs = 0;
        _speed_4 = _tempSpeed;

        while ( fs < 1 )
        {
            fs += Time.smoothDeltaTime * _speed_4;

            _moveTransform.position = Vector3.Lerp( _startPos_4, _endPos_4, fs );
            _moveTransform.Rotate( rotVector * Time.smoothDeltaTime * _speed_4 * 360.0f );

            _speed_4 += Time.deltaTime * _tempSpeed;

            yield return null;
        }

        // Only card numbers divisible by 4 (4, 8, 12...) spawn a burst on arrival.
        if ( _card._cardNum % 4 == 0 )
            UnitySingleton<ObjectPool>.Instance.GetObject( (POOL_NAME)( (int)POOL_NAME.CARDDIREFF_R + UnityEngine.Random.Range( 0, 3 ) ) ).SetPosition( _moveTransform.position );

        _moveTransform.gameObject.SetActive( false );

        // When the start corner is 3 and the card number is 1, an extra burst is spawned and
        // completion is held back 0.5 seconds.
        if ( index == 3 && _card._cardNum == 1 )
        {
            UnitySingleton<ObjectPool>.Instance.GetObject( (POOL_NAME)( (int)POOL_NAME.CARDDIREFF_R + UnityEngine.Random.Range( 0, 3 ) ) ).SetPosition( _moveTransform.position );

            fs = 0;
            while ( fs < 0.5f )
            {
                fs += Time.deltaTime;

                yield return null;
            }
        }

        UnitySingleton<CardManager>.Instance.CheckDirectComplete();

        _directProc = null;
    }

    private void Play_Shot()
    {
        _center_5 = IngameUIController._cardPanelCenter;

        _directProc = ShotProc();
        StartCoroutine( _directProc );
    }

    private IEnumerator ShotProc()
    {
        // Setting z to 1 before normalizing keeps the vector non-zero when both random picks are
        // 0. Zeroing z afterwards leaves a planar direction shorter than 1, so the real speed
        // varies with each pick.
        Vector3 moveDir = new Vector3( UnityEngine.Random.Range( -10, 10 ), UnityEngine.Random.Range( -10, 10 ), 1 ).normalized;
        moveDir.z = 0;

        // Initial speed is 2.0..4.9. It drops by 1 per second, so the shot lasts that many
        // seconds.
        float speed = ( UnityEngine.Random.Range( 20, 50 ) * 0.1f );
        float baseSpeed = speed;

        Vector3 currentPos = _moveTransform.position;
        float deltaTime = Time.deltaTime;

        Vector3 scale = _moveTransform.localScale;

        while ( speed > 0 )
        {
            deltaTime = Time.deltaTime;
            // Translate with no Space argument moves along the transform's local axes, while the
            // walls below test world position.
            _moveTransform.Translate( moveDir * deltaTime * speed );

            speed -= deltaTime;

            currentPos = _moveTransform.position;

            // Walls keep the world position inside x -0.5..0.5 and y -0.5..0.2. Hitting one clamps
            // the position and picks a new direction: the top wall sends the card down, the bottom
            // wall up and the left wall right.
            if ( currentPos.y > 0.2f )
            {
                currentPos.y = 0.2f;
                _moveTransform.position = currentPos;

                moveDir = new Vector3( UnityEngine.Random.Range( -10, 10 ), UnityEngine.Random.Range( -10, 0 ), 1 ).normalized;
                moveDir.z = 0;
            }

            if ( currentPos.y < -0.5f )
            {
                currentPos.y = -0.5f;
                _moveTransform.position = currentPos;

                moveDir = new Vector3( UnityEngine.Random.Range( -10, 10 ), UnityEngine.Random.Range( 1, 10 ), 1 ).normalized;
                moveDir.z = 0;
            }

            if ( currentPos.x < -0.5f )
            {
                currentPos.x = -0.5f;
                _moveTransform.position = currentPos;

                moveDir = new Vector3( UnityEngine.Random.Range( 1, 10 ), UnityEngine.Random.Range( -10, 10 ), 1 ).normalized;
                moveDir.z = 0;
            }

            if ( currentPos.x > 0.5f )
            {
                currentPos.x = 0.5f;
                _moveTransform.position = currentPos;

                moveDir = new Vector3( UnityEngine.Random.Range( -1, -10 ), UnityEngine.Random.Range( -10, 10 ), 1 ).normalized;
                moveDir.z = 0;
            }

            // Scale falls linearly from 1 to 0 with the remaining speed, replacing whatever scale
            // the card had.
            scale.y = scale.x = ( speed / baseSpeed );
            _moveTransform.localScale = scale;

            yield return null;
        }

        UnitySingleton<ObjectPool>.Instance.GetObject( (POOL_NAME)( (int)POOL_NAME.CARDDIREFF_R + UnityEngine.Random.Range( 0, 3 ) ) ).SetPosition( _moveTransform.position );
        _moveTransform.gameObject.SetActive( false );

        UnitySingleton<CardManager>.Instance.CheckDirectComplete();

        _directProc = null;
    }

    private void Play_Speed( int endPosIndex )
    {
        _directProc = SpeedProc( endPosIndex );
        StartCoroutine( _directProc );
    }

    private IEnumerator SpeedProc( int endPosIndex )
    {
        float fs = 0;

        // _speed_3 is not reset between legs, so the card keeps accelerating by 0.6 per second
        // across all five legs.
        _speed_3 = 1.2f;

        _startPos_3 = _moveTransform.position;
        float colorFs = 0;
        // The number sprite fades from its current colour and the card sprite from gray to white.
        // colorFs advances with fs, so both fades finish with the first leg.
        Color numSprColor = _card._numberSpr.color;
        while ( fs < 1 )
        {
            fs += Time.smoothDeltaTime * _speed_3;
            colorFs += Time.smoothDeltaTime * _speed_3;

            _moveTransform.position = Vector3.Lerp( _startPos_3, _endPos_3[endPosIndex][0], fs );

            _card._cardSpr.color = Color.Lerp( Color.gray, Color.white, colorFs );
            _card._numberSpr.color = Color.Lerp( numSprColor, _card._numSprStartColor, colorFs );
            _speed_3 += Time.deltaTime * 0.6f;
            yield return null;
        }

        _card._cardSpr.color = Color.white;
        _card._numberSpr.color = _card._numSprStartColor;
        // Legs 1..4 each apply that waypoint's scale and colour multiplier before moving. As in
        // RainShowerProc, the channels are scaled and alpha is restored to 1.
        int count = 4;
        int index = 1;

        while ( count > 0 )
        {
            fs = 0;

            _moveTransform.localScale = new Vector3( _scale_3[endPosIndex][index], _scale_3[endPosIndex][index], 1 );

            _startPos_3 = _moveTransform.position;

            _card._cardSpr.color = Color.white * _alpha_3[endPosIndex][index];
            _card._cardSpr.alpha = 1.0f;
            _card._numberSpr.color = _card._numSprStartColor * _alpha_3[endPosIndex][index];
            _card._numberSpr.alpha = 1.0f;

            while ( fs < 1 )
            {
                fs += Time.smoothDeltaTime * _speed_3;

                _moveTransform.position = Vector3.Lerp( _startPos_3, _endPos_3[endPosIndex][index], fs );
                _speed_3 += Time.deltaTime * 0.6f;

                yield return null;
            }
            index++;
            count--;
            yield return null;
        }

        // Unlike the other directs, no pooled effect is spawned at the end.
        _moveTransform.gameObject.SetActive( false );

        UnitySingleton<CardManager>.Instance.CheckDirectComplete();

        _directProc = null;
    }
}
