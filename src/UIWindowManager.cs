/*
 * Escape closes the topmost UIWindow unless isEscapeBlock is set. An outgame window is sent a
 * "Close" animator trigger instead of being closed directly. Any other window closes only if
 * isAbleToCloseWithEsc is true.
 */
using UnityEngine;

public class UIWindowManager : MonoBehaviour {
    public static bool isEscapeBlock = false;

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (isEscapeBlock) {
                return;
            }

            UIWindow window = UIWindow.GetTopWindow();
            if (window != null) {
                if (window is UIWindowOutgame) {
                    ((UIWindowOutgame)window).skillSelectController.SetTrigger("Close");
                } else if (window.isAbleToCloseWithEsc) {
                    window.close();
                }
            }
        } else if (Input.GetKeyDown(KeyCode.Return)) {
            UIWindow window = UIWindow.GetTopWindow();
        }

    }

 
}
