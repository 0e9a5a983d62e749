/*
 * Shows a boss's predicted health on a slider plus an "h/max" label. The widgets are fetched in
 * Start, the boss is assigned through bossTile, and update refreshes both widgets. After clean,
 * update does nothing because the boss is null.
 */
using UnityEngine;

public class HealthBar : UnityEngine.MonoBehaviour {
    private UISlider _Slider;
    private UILabel _Label;
    private MultiTile _Boss;
	
	// Use this for initialization
	void Start () {
        _Slider = GetComponent<UISlider>();
        _Label = GetComponentInChildren<UILabel>();
	}

	public void clean() {
        _Boss = null;
        _Label = null;
        _Slider = null;
	}

    public MultiTile bossTile {
        get { return _Boss; }
        set { _Boss = value; }
    }

    public void update() {
        string health = string.Empty;
        string maxHealth = string.Empty;
        float value = 0;
        if (_Boss != null) {
            int h = _Boss.getPredictiveHealth();

            // With a predicted health of 30 out of 120, the slider gets 0.25. Negative health
            // clamps to 0, and the label shows 0 as well.
            value = Mathf.Clamp((h / ((float)_Boss.getMaxHealth())), 0, 1);


            health = Mathf.Max(h, 0).ToString();
            maxHealth = Mathf.Max(_Boss.getMaxHealth(), 0).ToString();
            _Label.text = health + "/" + maxHealth;

            _Slider.value = value;
        }
    }
}
