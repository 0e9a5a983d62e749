/*
 * Shows a centred score text that grows from half size toward double size and then fades. Awake
 * copies every configured score tier into a static array. show then picks a random description
 * from the highest tier the score passes and starts a scale tween. Update advances that tween and
 * starts a fade once it is 70% done, and the fade's callback hide deactivates the label and clears
 * both tweens.
 */
using UnityEngine;
using com.valnoza.config.generated;

public class InGameScoreDesc : MonoBehaviour {
    const float DURATION = 2.2f;
    const float DURATION_FADE = .25f;

    const int SCORE_GOLD = 3000;
    const float SCORE_SCALE_START = 2000;
    const float SCORE_SCALE_END = 10000f;
    const float SCORE_SIZE_MIN = 80;
    const float SCORE_SIZE_MAX = 150;
    const int SCORE_GOLD_FONT_ADD = 37;

    private static readonly Vector3 SCALE_MIN = Vector3.one * .5f;
    private static readonly Vector3 SCALE_MAX = Vector3.one * 2f;
    private static ScoreTiersEntry[] TIERS;

    public Color _Color;
    public UILabel _Label;

    private Tweener _ScaleTween;
    private Tweener _FadeTween;
    private float _TimeScale;

    void Awake() {
        // TIERS is static, so each instance's Awake replaces the array for all of them.
        TIERS = new ScoreTiersEntry[Config.Instance.ScoreTiersManager.All.Count];
        Config.Instance.ScoreTiersManager.All.CopyTo(TIERS);
    }

    public void show(int score, float timeScale) {
        float scale = ScreenSizer.widthScale;
        _TimeScale = timeScale;

        float p = (score - SCORE_SCALE_START) / (SCORE_SCALE_END - SCORE_SCALE_START);
        // Size is the clamped scaled score plus a fixed 37. A score of 6000 gives 0.5 × 150 = 75,
        // which clamps to 80, and the result is 117.
        _Label.fontSize = (int)Mathf.Clamp((p * SCORE_SIZE_MAX), SCORE_SIZE_MIN, SCORE_SIZE_MAX);
        _Label.fontSize += SCORE_GOLD_FONT_ADD;
        _Label.maxLineCount = 1;
        string text = " ";

        int i = 0;
        // With tiers in ascending order of limit, the loop stops at the first tier the score does
        // not exceed, and i then points to the tier just below it. For limits 1000, 3000 and 6000,
        // a score of 4000 selects tier 1, and a score of 500 gives -1.
        for (; i < TIERS.Length && score > TIERS[i].ScoreLimit; i++) { }
        i = i - 1;

        // Tier 0 never adds a description, because i must be above 0.
        if (i > 0) {
            // The tier lists text ids separated by commas. One id is picked at random, trimmed,
            // looked up, and placed on its own line above the score text.
            string[] ascs = TIERS[i].TidsToShow.Split(new char[] { ',' });
            int n = UnityEngine.Random.Range(0, ascs.Length);
            text = TextManager.Instance.getText(ascs[n].Trim()) + " \n" + text;
        }

        _Label.text = text + " ";
        // Position and scale are reset before measuring, so a previous animation's transform does
        // not carry over.
        _Label.transform.localPosition = Vector3.zero;
        _Label.transform.localScale = Vector3.one;
        
        float bound = 1f;
        // The widest of the printed, local and widget widths is used. If doubling it would exceed
        // the screen width, the final scale is reduced. For example, a width of 600 on a 1000-wide
        // screen gives bound = 1000 / 1200, so the label ends at about 1.67.
        float max = Mathf.Max(_Label.printedSize.x, Mathf.Max(_Label.localSize.x, Mathf.Max(_Label.width, _Label.width)));
        float sc = max * SCALE_MAX.x;
        if (sc > ScreenSizer.screenWidth) {
            bound = ScreenSizer.screenWidth / sc;
        }

        // Called first so that any running fade from an earlier show is discarded before the new
        // tween starts.
        hide();
        _ScaleTween = new Tweener();
        _ScaleTween.easeFromTo(SCALE_MIN, SCALE_MAX * bound, (DURATION * _TimeScale), Easing.CubicEaseOut);

        _Label.gameObject.SetActive(true);
        _Label.transform.localScale = SCALE_MIN;
        _Label.alpha = 1;
    }

    void Update() {
        if (_ScaleTween != null && _ScaleTween.animating) {
            _ScaleTween.update(true);
            _Label.transform.localScale = _ScaleTween.progression;
            if (_FadeTween == null) {
                if (_ScaleTween.progressPct > .7f) {
                    _FadeTween = new Tweener();
                    _FadeTween.easeFromTo(Vector3.one, Vector3.zero, (DURATION_FADE * _TimeScale), Easing.CubicEaseOut, hide);
                }
            } else if (_FadeTween.animating) {
                _FadeTween.update(true);
                // hide can run inside update when the fade ends and null _FadeTween, so it is
                // checked again.
                if (_FadeTween != null) {
                    _Label.alpha = _FadeTween.progression.x;
                }
            }
        }
    }

    private void hide() {
        _Label.gameObject.SetActive(false);
        _FadeTween = null;
        _ScaleTween = null;
    }

    public void reset() {
        _Label.text = string.Empty;
        _Label.gameObject.SetActive(true);
    }
}
