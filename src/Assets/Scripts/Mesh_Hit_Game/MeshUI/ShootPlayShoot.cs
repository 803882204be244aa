/*
 * Sets the shared IsPlayAni flag whenever this UI object receives a pointer down.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShootPlayShoot : MonoBehaviour, IPointerDownHandler
{
    public static bool IsPlayAni = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        IsPlayAni = true;
    }
}
