/*
 * Pops up a score label that drifts upward and then fades out. show sizes, colours and places the
 * label and starts a move tween. Update advances that tween each frame and, once the label has
 * risen far enough, starts a fade tween whose completion callback hide deactivates the label and
 * clears both tweens. Both durations are multiplied by the caller's timeScale.
 */
using UnityEngine;

public class InGameScore : MonoBehaviour {
    const float DURATION = 1.8f;
    const float DURATION_FADE = .2f;

    const float SCORE_SCALE_START = 2000;
    const float SCORE_SCALE_END = 10000;
    const float SCORE_SIZE_MIN = 120;
    const float SCORE_SIZE_MAX = 180;
    /// <summary>
    /// Read from the config's tier with id 0 when the component is created.
    /// </summary>
    private int SCORE_GOLD = com.valnoza.config.generated.Config.Instance.ScoreTiersManager.FindById(0).ScoreLimit;
    const int SCORE_GOLD_FONT_ADD = 37;

    readonly static Vector3 DELTA_POS = new Vector3(0, 75, 0);
    readonly static Vector3 OFFSET_POS = new Vector3(0, 80, 0);

    const float DELTA_Y = 75f;

    public Color _ColorGreen;
    public Color _ColorYellow;
	public UILabel _Label;

    private Tweener _MoveTween;
    private Tweener _FadeTween;
    private Vector3 _StartPos;
    private float _TimeScale;

    public void show(int score, Vector3 pos, float timeScale) {
        _TimeScale = timeScale;

        // Font size grows with the score and is clamped. A score of 10000 gives 180. A score of
        // 6000 gives p = 0.5 and 90, which clamps up to 120, and any score up to 2000 also gives
        // 120.
        float p = (score - SCORE_SCALE_START) / (SCORE_SCALE_END - SCORE_SCALE_START);
        _Label.fontSize = (int)Mathf.Clamp((p * SCORE_SIZE_MAX), SCORE_SIZE_MIN, SCORE_SIZE_MAX);
        if (score >= SCORE_GOLD) {
            _Label.gradientTop = _ColorYellow;
            _Label.gradientBottom = _ColorYellow * .8f;
            _Label.fontSize += SCORE_GOLD_FONT_ADD;
        } else {
            _Label.gradientTop = _ColorGreen;
            _Label.gradientBottom = _ColorGreen * .8f;
        }
        _Label.text = " " + score + " ";

        // The label's bounds keep it horizontally on screen by pushing it back inside the screen
        // half width on whichever side it overflows.
        Bounds b = _Label.CalculateBounds();
        if (pos.x + b.max.x > ScreenSizer.screenHalfWidth) {
            pos.x = ScreenSizer.screenHalfWidth - b.max.x;
        } else if (pos.x - b.max.x < -ScreenSizer.screenHalfWidth) {
            pos.x = -ScreenSizer.screenHalfWidth + b.max.x;
        }
        // A y strictly between 0 and 250 is pulled down to 0.
        if (pos.y > 0 && pos.y < 250) {
            pos.y = 0;
        }
        _Label.transform.localPosition = pos;
        // The tween runs from zero to DELTA_POS and is added to this start point, so the label
        // rises from 80 to 155 above pos.
        _StartPos = pos + OFFSET_POS;
        _MoveTween = new Tweener();
        _MoveTween.easeFromTo(Vector3.zero, DELTA_POS, (DURATION * _TimeScale), Easing.CubicEaseOut);
        _Label.gameObject.SetActive(true);
        _Label.alpha = 1;
    }

    void Update() {
        if (_MoveTween != null && _MoveTween.animating) {
            _MoveTween.update(true);
            _Label.transform.localPosition = _StartPos + _MoveTween.progression;
            if (_FadeTween == null) {
                // The fade begins once the label has risen 75 × 0.75 = 56.25 units.
                if (_MoveTween.progression.y > DELTA_Y * .75f) {
                    _FadeTween = new Tweener();
                    _FadeTween.easeFromTo(Vector3.one, Vector3.zero, (DURATION_FADE * _TimeScale), Easing.CubicEaseOut, hide);
                }
            } else if (_FadeTween.animating) {
                _FadeTween.update(true);
                // update can fire hide on completion, which sets _FadeTween to null, so it is
                // checked again before being read.
                if (_FadeTween != null) {
                    _Label.alpha = _FadeTween.progression.x;
                }
            }
        }
    }

    private void hide() {
        _Label.gameObject.SetActive(false);
        _FadeTween = null;
        _MoveTween = null;
    }

    public void reset() {
        _Label.text = string.Empty;
        _Label.gameObject.SetActive(true);
    }
}
