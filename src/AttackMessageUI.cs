/*
 * Shows a floating attack message for an AttackMessageUIEvent, taken from a table of MessageData
 * entries looked up by ID. The handler places the object above the event position and turns it
 * around the event's yaw, then calls PlayTextEffect. PlayTextEffect shows either the entry's image
 * or its colored panel and text, then restarts the TextEffect coroutine. The coroutine grows the
 * object, then shrinks and fades it out. _TextRoutine, _Tweener and _Sequence are kept so a new
 * message can cut short the one still playing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;
using System;
using DG.Tweening;

public class AttackMessageUI : MonoBehaviour
{
    [SerializeField, Header("Data")] protected MessageData[] _Data;

    [SerializeField, Header("Setup")] protected Transform _HeadTransform;
    [SerializeField] protected Image _Panel;
    [SerializeField] protected Text _Text;
    protected Transform _Transform;
    protected CanvasGroup _CanvasGroup;
    protected Image _CurrentImage;

    protected IEnumerator _TextRoutine;
    protected DG.Tweening.Tweener _Tweener;
    protected DG.Tweening.Sequence _Sequence;

    public RectTransform AttackCircle;

    [Serializable]
    public struct MessageData
    {
        public string ID;
        public string Message;
        public Color PanelColor;

        public bool IsUsingImage;
        public Image Image;
    }

    private void Start()
    {
        _Transform = transform;
        // Starts at a tenth of full size, so the first message grows from 0.1 to 0.5.
        _Transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        _CanvasGroup = GetComponent<CanvasGroup>();

        EventManager.Instance.AddListener<AttackMessageUIEvent>(OnAttackMessageUIEvent);
    }

    private void OnAttackMessageUIEvent(AttackMessageUIEvent e)
    {
        // Raises the message 3 units above the event position. The object is then turned to the
        // event's yaw minus 180 degrees, so it faces back the other way, and pitch and roll are
        // dropped.
        e.Position.y += 3f;

        _Transform.position = e.Position;
        _Transform.rotation = Quaternion.Euler(0f, e.Rotation.eulerAngles.y - 180f, 0f);

        PlayTextEffect(e.AttackMessageID);
    }

    public void PlayTextEffect(string id)
    {
        // If no entry has this ID, the default struct is used: IsUsingImage is false, so the panel
        // gets an all-zero color and the text is set to null.
        var data = _Data.Where(x => x.ID.Equals(id)).FirstOrDefault();

        // Only one image is shown at a time, so the previous image is hidden before another one
        // can be enabled.
        if (_CurrentImage != null)
        {
            _CurrentImage.enabled = false;
        }

        if (data.IsUsingImage)
        {
            _CurrentImage = data.Image;
            _CurrentImage.enabled = true;
        }
        else
        {
            _Panel.color = data.PanelColor;
            _Text.text = data.Message;
        }

        // After the first message, _TextRoutine is never cleared, so every later call comes here.
        // Kill(true) completes each tween, snapping scale and alpha to their end values before the
        // new run resets them.
        if (_TextRoutine != null)
        {
            StopCoroutine(_TextRoutine);
            _TextRoutine = null;

            if (_Tweener != null)
            {
                _Tweener.Kill(true);
                _Tweener = null;
            }

            if (_Sequence != null)
            {
                _Sequence.Kill(true);
                _Sequence = null;
            }
        }
        _TextRoutine = TextEffect();
        StartCoroutine(_TextRoutine);
    }

    private IEnumerator TextEffect()
    {
        // Timeline: full opacity, one frame's wait, growth to half scale over 1 s, then shrinking
        // to 0.1 and fading to transparent together over 0.25 s. The routine finishes 0.3 s later.
        _CanvasGroup.alpha = 1f;
        yield return null;
        _Tweener = _Transform.DOScale(Vector3.one * 0.5f, 1f);
        yield return new WaitForSeconds(1f);

        _Sequence = DG.Tweening.DOTween.Sequence();
        _Sequence.Append(_Transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.25f));
        _Sequence.Join(_CanvasGroup.DOFade(0f, 0.25f));
        yield return new WaitForSeconds(0.3f);
    }
}
