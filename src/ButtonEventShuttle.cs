/*
 * Starts the game from a UI button. It stops the title music, splits a "first|second" string of
 * window names, and hands both windows to the loading window with a callback that starts the
 * outgame music.
 */
using System;
using UnityEngine;


    public class ButtonEventShuttle : MonoBehaviour
    {
        public void OnClickStartGame(string uiNames)
        {
            AudioManager.Instance.StopTitlegameBGM();
            string[] array = uiNames.Split(new char[]
            {
                '|'
            });
            ((UIWindowLoadingScreen)UIWindow.Get("Loading UI")).Loading(UIWindow.Get(array[0]), delegate
            {
                AudioManager.Instance.PlayOutgameBGM();
            }, new UIWindow[]
            {
                UIWindow.Get(array[1])
            });
        }
    }
