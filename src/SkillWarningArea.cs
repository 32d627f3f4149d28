/*
 * Shows a scaled warning sprite for a boss attack, pulses its opacity, then returns itself to the
 * pool and makes the boss use the matching skill. Init must run before PlayAreaAnimation, because
 * the completion callback reads the stored area type and boss.
 */
using UnityEngine;
using DG.Tweening;

public class SkillWarningArea : ObjectBase
{
    public enum WarningAreaType
    {
        Circle,
        Rect
    }
    public SpriteRenderer AreaRenderer;
    public Sprite[] AreaSprites;

    private CharacterBoss targetBoss;
    private WarningAreaType areaType;

    /// <summary>
    /// Circle takes the second sprite and Rect the first; x and y become the local scale directly,
    /// so the caller sets the area's size.
    /// </summary>
    public void Init(float x, float y, CharacterBoss target, WarningAreaType type)
    {
        areaType = type;
        switch (type)
        {
            case WarningAreaType.Circle:
                AreaRenderer.sprite = AreaSprites[1];
                break;
            case WarningAreaType.Rect:
                AreaRenderer.sprite = AreaSprites[0];
                break;
        }

        cachedTransform.localScale = new Vector2(x, y);
        targetBoss = target;
    }

    public void PlayAreaAnimation()
    {
        // Seven 0.3-second fades swing the alpha between 0.3 and 0.7, so the warning pulses for
        // 2.1 seconds before the attack fires.
        Sequence seq = DOTween.Sequence();
        seq.Append(AreaRenderer.DOFade(0.3f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.7f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.3f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.7f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.3f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.7f, 0.3f));
        seq.Append(AreaRenderer.DOFade(0.3f, 0.3f));

        seq.Play().OnComplete(() =>
        {
            ObjectPool.Recycle("@SkillWarningArea", gameObject);
            switch (areaType)
            {
                case WarningAreaType.Circle:
                    targetBoss.UseSkill(new SkillCircleAttack());
                    break;
                case WarningAreaType.Rect:
                    targetBoss.UseSkill(new SkillGroundAttack());
                    break;
            }
        });
    }

}
