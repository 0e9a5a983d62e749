using UnityEngine;

public class GravitySensor
{
    public const float DROP_DELTA_TIME = 0.06f; //esta es en realidad la misma deltatime pero a 60 fps, asi el efecto es igual si corre con60fps o a menos.
    public const float DROP_SCALE_DELTA = 0.22f;
    public const float DROP_ROT = 22.0f;

    private const int STABILIZE_FRAMES = 40 ; //40 frames es en realidad el numero de frames fisicos a 30 fps, asi es igual en runtime de 30 o 60fps..
    //SOLO modificar esto si hay cambios de velocidad en otros lados.

    private const float MAG_CLAMP = 16.0f;
    private const float MAG_CLAMP_SQ = MAG_CLAMP*MAG_CLAMP;
    private const float DY_LIMIT = 20.0f;
    private const float WHEIGHT = 0.07f;
    private const float INV_WHEIGHT = 1.0f / 0.07f;
    private const float DAMPING = 0.9f; //damping que se aplica a la velocidad en vx, vy
    private const float SPRING_FORCE_FACTOR_FALL = 3.0f;//factor (cuanto mas alto, mas fuerza de spring) q se aplica al spring
    private const float SPRING_FORCE_FACTOR_HINT = 2.0f;//factor (cuanto mas alto, mas fuerza de spring) q se aplica al spring
    private const float RECOVERY_POS_DAMPING = 0.0f; //damping solo contra el desplazamiento en x,y no contra la velocidad.. se aplica al terminar
    private const float RECOVERY_SPD_DAMPING = 1.0f; //damping solo contra el vx,vy... no afecta el desplazamiento... se aplica al terminar
    private const float RECOVERY_STOP_THRESHOLD = 0.001f; //si modulo de desplazamiento pasa abajo de este numero, el sensor termina su trabajo
    private const float RECOVERY_NEW_POS_DAMPING = 0.2f; //factor que redondea el offset final... en cada paso *= 1-RECOVERY_NEW_POS_DAMPING... 0.2 es para que quede smooth con 0.9 de damping pero si cambia el damping hay que cambiar esto


    private const float MAX_X = 1.0f;
    private const float MAX_Y = 2.8f;

    private Tile _Tile;
    private TileGraphics _TileGraphics;

    public Vector2 _SensorPos;

    private bool _Running;
    private bool _Landed;

    private int _StabilizeFrames;

    public Vector2 _Speed;

    private float _CurrentSpringF;


    public bool running
    {
        get { return _Running; }
    }

    public GravitySensor(Tile t, TileGraphics tg)
    {
        _Tile = t;
        _TileGraphics = tg;
        _SensorPos = new Vector2(t.getDropX(), t.getDropY());
        _Speed = Vector2.zero;
        _Landed = true;

        _StabilizeFrames = STABILIZE_FRAMES;
    }

    public void startAndSetDroppingState(bool dropping)
    {
        _Landed = false;

        //factores para el spring de distinta fuerza
        _CurrentSpringF = dropping ? SPRING_FORCE_FACTOR_FALL : SPRING_FORCE_FACTOR_HINT;

        _SensorPos = new Vector2(_Tile.getDropX(), _Tile.getDropY());
        _Speed = Vector2.zero;
        _Running = true;

        _StabilizeFrames = STABILIZE_FRAMES;
    }

    public void stop()
    {
        _Running = false;
    }

    public void update(float tileX, float tileY)
    {
        float __dx = _SensorPos.x - tileX;
        float __dy = _SensorPos.y - tileY;

        // Clamping also moves the sensor, so the spring never stores more than MAX_X by MAX_Y of
        // stretch and cannot fling the tile.
        if (__dx > MAX_X)
        {
            __dx = MAX_X;
            _SensorPos.x = tileX + MAX_X;
        }
        else if (__dx < -MAX_X)
        {
            __dx = -MAX_X;
            _SensorPos.x = tileX - MAX_X;
        }

        if (__dy > MAX_Y)
        {
            __dy = MAX_Y;
            _SensorPos.y = tileY + MAX_Y;
        }
        else if (__dy < -MAX_Y)
        {
            __dy = -MAX_Y;
            _SensorPos.y = tileY - MAX_Y;
        }

        float ax = (-__dx);
        float ay = (-__dy);

        // The recovery step begins only on the frame after landing, once the sensor has stopped
        // moving upward.
        bool lastStep = _Landed && _Speed.y <= 0.0f;

        // Landing latches true and is cleared only by startAndSetDroppingState; it needs the tile
        // to have stopped dropping while the sensor is below it and still rising.
        _Landed = _Landed || (!_Tile.isDropping() && (__dy < 0.0f) && (_Speed.y > 0.0f));

        if (!lastStep)
        {

            _SensorPos.x += DROP_DELTA_TIME * _Speed.x;
            _SensorPos.y += DROP_DELTA_TIME * _Speed.y;

            // When the offset and speed share a sign the spring is cubed and scaled; at an offset
            // of 0.5 with factor 3 the pull is 0.375 instead of 0.5.
            if (__dx * _Speed.x > 0.0f) //spring con aceleracion independiente
            {
                ax = ax * ax * ax * _CurrentSpringF;
            }

            if (__dy * _Speed.y > 0.0f) //spring con aceleracion independiente
            {
                ay = ay * ay * ay * _CurrentSpringF;
            }

            // The acceleration is divided by the weight, so 1/0.07 makes a unit offset change
            // speed by about 0.86 per step before damping.
            _Speed.x += ax * DROP_DELTA_TIME * INV_WHEIGHT;
            _Speed.y += ay * DROP_DELTA_TIME * INV_WHEIGHT;

            _Speed.x *= DAMPING; //damping
            _Speed.y *= DAMPING; //damping
        }
        else //estabilizando
        {
            //aplico el damping
            _SensorPos.x -= __dx * RECOVERY_NEW_POS_DAMPING;
            _SensorPos.y -= __dy * RECOVERY_NEW_POS_DAMPING;

            // Recovery ends after a fixed number of frames, not at a distance threshold; each
            // frame removes 20% of the remaining offset.
            if (--_StabilizeFrames == 0)
            {
                _Speed.y = 0.0f;
                _Speed.x = 0.0f;

                // Zeroing the offsets here makes the final scale and rotation exactly 1 and 0, so
                // the tile ends upright.
                ax = ay = __dx = __dy = 0.0f;
                stop();
            }
        }

        float _xScale = 1;
        float _yScale = 1;

        // Stretch and squash mirror each other; an offset of 1 gives a scale of 1.22 in y and 0.78
        // in x.
        _yScale = 1 + __dy * DROP_SCALE_DELTA; //el cambio de scale depende del desplazamiento vertical del sensor
        _xScale = 1 - __dy * DROP_SCALE_DELTA; //el cambio de scale depende del desplazamiento vertical del sensor

        _TileGraphics.setScaleBottomPivot(_xScale, _yScale);
        _TileGraphics.setRot(__dx * DROP_ROT);

    }
}
