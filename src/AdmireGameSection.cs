/*
 * Slides the photo buttons 200 units to the left when the section starts, springs them back when
 * the photo pose finishes, and poses the three characters partway into their clips. StartSection
 * must run before FinishPhotoPose, because it stores the buttons' resting position.
 */
using UnityEngine;
using DG.Tweening;

public class AdmireGameSection : MonoBehaviour
{
    public RectTransform PhotoButtons;
    private Vector3 _camBtnPos;

    public tk2dSpriteAnimator Sarah;
    public tk2dSpriteAnimator Duck;
    public tk2dSpriteAnimator Shallots;

    Animator _animator;

    public void StartAnimation()
    {
    }

    public void PoseCharacters()
    {
        // Integer Random.Range excludes its upper bound, so this picks React1 to React3;
        // PlayFromFrame then jumps into that clip at frame 8.
        Sarah.Play("Sarah/React" + Random.Range(1, 4));
        Sarah.PlayFromFrame(8);

        Duck.Play("Duck/React" + Random.Range(1, 4));
        Duck.PlayFromFrame(8);

        Shallots.Play("Shallots/Jump");
        Shallots.PlayFromFrame(11);
    }

    public void FinishPhotoPose()
    {
        PhotoButtons.DOAnchorPos3D(_camBtnPos, 0.75f).SetEase(Ease.OutBack);
    }

    public void StartSection()
    {
        _animator = GetComponentInParent<Animator>();


        _camBtnPos = PhotoButtons.anchoredPosition3D;
        PhotoButtons.DOAnchorPos3D(_camBtnPos + Vector3.left * 200f, 0.75f).SetEase(Ease.InBack);
    }

    public void CompleteSection()
    {

    }
}
