/*
 * Builds the audio settings panel as a column of volume rows: one master slider, six per-group
 * sliders and a crew-voice toggle. Each control reads its starting value from AudioBus when built,
 * and on every change writes back through an AudioBus setter and then calls PlayerPrefs.Save.
 */
namespace TankBattles.Client.UI;

using TankBattles.Client.Audio;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>Настройки звука: ползунки громкости по системам, сохраняются между запусками.</summary>
public static class AudioSettingsPanel
{
    public static VisualElement Build()
    {
        var root = UiKit.Col("audio-settings");
        // The master slider has no group, so it uses the getter/setter overload directly instead
        // of the group shortcut below.
        root.Add(Slider("Общая", () => AudioBus.Master, value => AudioBus.Master = value));
        root.Add(Slider("Музыка", AudioBus.Group.Music));
        root.Add(Slider("Двигатели и ходовая", AudioBus.Group.Engines));
        root.Add(Slider("Выстрелы и попадания", AudioBus.Group.Combat));
        root.Add(Slider("Окружение", AudioBus.Group.Ambient));
        root.Add(Slider("Интерфейс", AudioBus.Group.Ui));
        root.Add(Slider("Голос экипажа", AudioBus.Group.Voice));
        var voiceToggle = new Toggle("Доклады экипажа голосом") { value = AudioBus.CrewVoice };
        voiceToggle.AddToClassList("audio-settings__toggle");
        voiceToggle.RegisterValueChangedCallback(e =>
        {
            AudioBus.CrewVoice = e.newValue;
            // Saving on every change writes any stored preferences to disk at once, rather than
            // only at a normal application quit.
            PlayerPrefs.Save();
        });
        root.Add(voiceToggle);
        return root;
    }

    /// <summary>
    /// Routes a group's volume through AudioBus.UserVolume and SetUserVolume, so every group row
    /// shares one layout.
    /// </summary>
    private static VisualElement Slider(string title, AudioBus.Group group) =>
        Slider(title, () => AudioBus.UserVolume(group), value => AudioBus.SetUserVolume(group, value));

    private static VisualElement Slider(string title, System.Func<float> get, System.Action<float> set)
    {
        var row = UiKit.Row("volume-row");
        // The range is fixed at 0–1, so the getter and setter must use that scale.
        var slider = new Slider(title, 0f, 1f, SliderDirection.Horizontal, 0f) { value = get() };
        slider.AddToClassList("volume-slider");
        // The label shows the value as a rounded percentage: 0.42 becomes "42%".
        var value = UiKit.Label($"{Mathf.RoundToInt(get() * 100f)}%", "volume-value");
        slider.RegisterValueChangedCallback(e =>
        {
            set(e.newValue);
            // The label is captured by the closure, so it follows the slider without a separate
            // binding.
            value.text = $"{Mathf.RoundToInt(e.newValue * 100f)}%";
            PlayerPrefs.Save();
        });
        slider.style.flexGrow = 1f;
        row.Add(slider);
        row.Add(value);
        return row;
    }
}
