/*
 * Title screen that, after the base UIWindow Awake, initialises and starts each SpriteAnimation in
 * titleAnimations. They therefore start once, when the object first wakes, rather than on each
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     타이틀 화면입니다.
/// </summary>
public class UIWindowTitle : UIWindow
{
	#region public - Variable
	public SpriteAnimation[] titleAnimations;
    #endregion

    #region private - Variable

    #region - Const Variable

    #endregion

    #region - Read Only Variable

    #endregion

    #region - Static Variable

    #endregion
    #endregion

    #region public - Function

    public override void Awake()
	{
        base.Awake();

        for( int i = 0; i < titleAnimations.Length; i++ )
        {
            titleAnimations[i].init();
            titleAnimations[i].PlayAwake();
        }
    }

    #region -  Event Function
    #endregion

    #region - RenturnCheck
    #endregion
    #endregion

    #region private - Function

    #endregion
}
