/*
 * New-game pop-up: it keeps the name field free of emoji. On confirm, it creates and saves a
 * player with the entered name and chosen sex, raises OnCreateGame(false) once and destroys
 * itself. Cancel only destroys it.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

public class M2dNewGame : PopUpBaseController
{
    /// <summary>
    /// Matches emoji in certain surrogate-pair ranges and symbols in the U+2600 to U+26FF block.
    /// </summary>
    private static readonly Regex regexEmoji = new Regex(
        "\\uD83C[\\uDF00-\\uDFFF]|\\uD83D[\\uDC00-\\uDEFF]|[\\u2600-\\u26FF]");

    [SerializeField] tk2dUIToggleButtonGroup t_sex;
    [SerializeField] tk2dUITextInput inputName;

    public event Action<bool> OnCreateGame;
    protected override void OnEnable()
    {
        base.OnEnable();
        inputName.Text = "Player";
        inputName.OnTextChange += TextInputChange;
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        inputName.OnTextChange -= TextInputChange;
    }
    void TextInputChange(tk2dUITextInput val)
    {
        if (regexEmoji.IsMatch(val.Text))
        {
            const string msg = "Please, don't use emoji’s";
            const string title = "Sorry";
            const string ok = "Ok";
            AndroidMessage.Create(title, msg, ok);
            // After the message, every match is removed from the field.
            val.Text = regexEmoji.Replace(val.Text, string.Empty);
        }
    }
    protected override void GoToMainMenu()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    protected override void RestartLevel()
    {
        Player player = Player.Create();
        // An empty name falls back to Player.
        player.Name = string.IsNullOrEmpty(inputName.Text) ? "Player" : inputName.Text;
        // Toggle index 0 means male; any other index means female.
        player.sexIsMale = t_sex.SelectedIndex == 0;
        player.Save();
        if (OnCreateGame != null) OnCreateGame(false);
        OnCreateGame = null;
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
