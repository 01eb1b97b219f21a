/*
 * Shows one attribute of an owner object as a row of indicator objects. The attribute is the first
 * Attribute component on the owner whose ID matches. Its reactive Value is divided by MaxValue,
 * and SetUI turns on that fraction of ImagesIndicator, counted from index 0. If no component
 * matches, nothing subscribes and the indicators stay as they are.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class AttributeUI : MonoBehaviour
{
    [SerializeField, Header("Setup")] protected GameObject _Owner;
    [SerializeField] protected string _AttributeID;
    protected RectTransform _Transform;
    public GameObject[] ImagesIndicator;
    protected float _MaxWidth;
    private void Start()
    {
        _Transform = GetComponent<RectTransform>();
        _MaxWidth = _Transform.sizeDelta.x;

        var attributes = _Owner.GetComponents<Attribute>();
        foreach (var attr in attributes)
        {
            if (attr.ID.Equals(_AttributeID))
            {
                attr.Value.Subscribe(x =>
                    {
                        SetUI(x / attr.MaxValue);
                    });

                break;
            }
        }
        
    }
    private void SetUI(float normalizedVal)
    {
        // Rounds down, so a part-filled slot stays hidden. For example, with 5 indicators and 7 of
        // 10: 5 × 0.7 = 3.5, floored to 3, so indices 0 to 2 are on and 3 to 4 are off.
        var floor = (int)Mathf.Floor(ImagesIndicator.Length * normalizedVal);
        for (var i = 0; i < ImagesIndicator.Length; i += 1)
        {
            if (i < floor)
            {
                ImagesIndicator[i].SetActive(true);
            }
            else
            {
                ImagesIndicator[i].SetActive(false);
            }
        }
    }
}
