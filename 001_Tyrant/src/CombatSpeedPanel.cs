/*
 * Three buttons write the combat playback speed to Managers.Player.CombatSpeedSetting as 1, 2 or
 * 4. Each button's sprite is then reskinned to its on or off state. CombatHandPopup.MoveCard reads
 * the same setting to time its card tweens.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Combat/Speed Panel")]
public class CombatSpeedPanel : MonoBehaviour
{
    public AudioClip ButtonTappedSound;
    public tk2dSprite Speed1xButton;
    public tk2dSprite Speed2xButton;
    public tk2dSprite Speed4xButton;

    private tk2dButton _speed1xButton;
    private tk2dButton _speed2xButton;
    private tk2dButton _speed4xButton;

    private void Awake()
    {
        // The tk2dButton components are fetched once here and reused on every refresh.
        _speed1xButton = Speed1xButton.GetComponent<tk2dButton>();
        _speed2xButton = Speed2xButton.GetComponent<tk2dButton>();
        _speed4xButton = Speed4xButton.GetComponent<tk2dButton>();
    }

    private void Start()
    {
        // Shows the stored setting as soon as the panel starts.
        RefreshSettingState();
    }

    private void Update()
    {
    }

    private void ChangeSpeed(int speed)
    {
        Managers.Audio.PlaySound(ButtonTappedSound);
        // Stores the new speed before refreshing, since RefreshSettingState reads it back from the
        // player.
        Managers.Player.CombatSpeedSetting = speed;
        RefreshSettingState();
    }

    public void Speed1xTapped()
    {
        ChangeSpeed(1);
    }

    public void Speed2xTapped()
    {
        ChangeSpeed(2);
    }

    public void Speed4xTapped()
    {
        ChangeSpeed(4);
    }

    /// <summary>
    /// Example: with the setting at 2, the sprites are button_playback_1x_off,
    /// button_playback_2x_on and button_playback_4x_off. A setting that is not 1, 2 or 4 shows all
    /// three as off.
    /// </summary>
    private void RefreshSettingState()
    {
        string speed1State = string.Format("button_playback_1x_{0}",
            Managers.Player.CombatSpeedSetting == 1 ? "on" : "off");
        string speed2State = string.Format("button_playback_2x_{0}",
            Managers.Player.CombatSpeedSetting == 2 ? "on" : "off");
        string speed4State = string.Format("button_playback_4x_{0}",
            Managers.Player.CombatSpeedSetting == 4 ? "on" : "off");
        // Each button's down, up and pressed sprite names are cleared and its sprite IDs updated
        // before SwapSprite sets the base sprite.
        _speed1xButton.buttonDownSprite =  string.Empty;
        _speed1xButton.buttonUpSprite = string.Empty;
        _speed1xButton.buttonPressedSprite = string.Empty;
        _speed1xButton.UpdateSpriteIds();
        Managers.Sprite.SwapSprite(Speed1xButton, TSprite.UI, speed1State);
        _speed2xButton.buttonDownSprite =  string.Empty;
        _speed2xButton.buttonUpSprite = string.Empty;
        _speed2xButton.buttonPressedSprite = string.Empty;
        _speed2xButton.UpdateSpriteIds();
        Managers.Sprite.SwapSprite(Speed2xButton, TSprite.UI, speed2State);
        _speed4xButton.buttonDownSprite =  string.Empty;
        _speed4xButton.buttonUpSprite = string.Empty;
        _speed4xButton.buttonPressedSprite = string.Empty;
        _speed4xButton.UpdateSpriteIds();
        Managers.Sprite.SwapSprite(Speed4xButton, TSprite.UI, speed4State);
    }
}
