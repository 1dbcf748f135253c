using UnityEngine;
using DG.Tweening;

public class HeartMove : MonoBehaviour
{
    /// <summary> Flies to the target, then grants the bonus heart and goes away. </summary>
    public void SetTarget(Transform target, float duration)
    {
        transform.DOMove(target.position, duration).OnComplete(() =>
        {
            UIGameManager.Instance.SetHpFour();
            Destroy(gameObject);
        });
    }
}
