/*
 * One grid piece: stores its row, column and type, animates a horizontal or vertical move through
 * a speed helper, and drives an Animator with triggers. State methods only record a pending
 * trigger and Update applies it, so a later call in the same frame replaces an earlier one. When a
 * move finishes, Update queues a slide or fall trigger and fires a one-shot callback. Removal
 * plays the explosion trigger, spawns an effect from the static CellHelper after a delay, and
 * destroys the object shortly afterwards. cellHelper must be assigned before any cell explodes.
 */
using UnityEngine;
using System;

public class Cell : MonoBehaviour
{
    public static CellHelper cellHelper;
    
    // 预设动作
    private static readonly int TriggerNormal = Animator.StringToHash("normal");
    private static readonly int TriggerHint = Animator.StringToHash("hint");
    private static readonly int TriggerJoke = Animator.StringToHash("joke");
    private static readonly int TriggerSelect = Animator.StringToHash("select");
    private static readonly int TriggerSelect1 = Animator.StringToHash("select1");
    private static readonly int TriggerExplosion = Animator.StringToHash("explosion");
    private static readonly int TriggerFall = Animator.StringToHash("fall");
    private static readonly int TriggerSlide = Animator.StringToHash("slide");
    private static readonly int TriggerNull = Animator.StringToHash("null");

    [SerializeField]
    private GameObject _monster;
    
    [SerializeField]
    private SpriteRenderer _body;
    
    private Animator _animator;

    private int _row;
    private int _column;
    private CellType _type;
    /// <summary>
    /// TriggerNull means no trigger is pending.
    /// </summary>
    private int _trigger = TriggerNull;
    private Action _moveCallback;
    private bool _isHorizontalMove;
    private SpeedFloatHelper _moveHelper = new SpeedFloatHelper();

    /// <summary>
    /// Sorting-order offset that Up adds and Down subtracts.
    /// </summary>
    private static readonly int DeltaOrder = 30;
    private static readonly float ExplosionDelayTime = 0.3f;

    private static readonly float MoveSpeed = 10;
    private static readonly float MoveAccelerate = 1;

    public int Row
    {
        get => _row;
        set => _row = value;
    }

    public int Column
    {
        get => _column;
        set => _column = value;
    }

    public CellType Type => _type;

    // 之前的Listener需要监听此cell动画结束事件, 此属性只提供set功能, 间接实现set后一次性监听的功能
    public Action MoveCallback
    {
        set => _moveCallback = value;
    }

    private void Awake()
    {
        _animator = _monster.GetComponent<Animator>();
    }

    public void Construct(int row, int column, CellType type, int deltaOrder)
    {
        _row = row;
        _column = column;
        _type = type;
        // Adds to the serialized order, so repeated Construct calls accumulate.
        _body.sortingOrder += deltaOrder;
    }

    public void MoveLeft(float x)
    {
        // 如果之前发生的移动还没有完成, 强行矫正位置
        if (!_moveHelper.Finished)
        {
            // The unfinished move is assumed to be vertical, so y snaps to its target; the new
            // move then starts from the current x.
            var position = transform.position;
            position.y = _moveHelper.Target;
            transform.position = position;
        }
        _moveHelper.Construct(transform.position.x, -MoveSpeed, -MoveAccelerate, x);
        _isHorizontalMove = true;
    }

    public void MoveDown(float y)
    {
        // Replaces any unfinished move without snapping, so a horizontal move cut short leaves x
        // where it stopped.
        _moveHelper.Construct(transform.position.y, -MoveSpeed, -MoveAccelerate, y);
        _isHorizontalMove = false;
    }

    public void OnSelected()
    {
        _trigger = TriggerSelect;
    }

    public void OnWrongSelected()
    {
        _trigger = TriggerSelect1;
    }

    public void OnUnselected()
    {
        _trigger = TriggerNormal;
    }

    public void Up()
    {
        AddSortingOrder(DeltaOrder);
    }

    public void Down()
    {
        AddSortingOrder(-DeltaOrder);
    }

    public bool OnJoke()
    {
        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
        // Only a cell whose layer-0 state is "normal" accepts the joke; otherwise nothing is
        // queued and false is returned.
        if (info.IsName("normal"))
        {
            _trigger = TriggerJoke;
            return true;
        }
        return false;

    }

    public void OnHint()
    {
        _trigger = TriggerHint;
    }

    public void OnUnhint()
    {
        _trigger = TriggerNormal;
    }

    public void OnRemoved(Action callback = null)
    {
        _trigger = TriggerExplosion;

        // The effect delay is 0.3 s plus a random value in the Settings range.
        var delay = ExplosionDelayTime + UnityEngine.Random.Range(Settings.ExplosionMinDelayTime, Settings.ExplosionMaxDelayTime);

        // 实际动画时间有偏差, 取多一点时间再移除
        var duration = delay + 0.3f;
        Invoke(nameof(OnExplode), delay);
        // Destruction comes 0.3 s after the effect is spawned, and the callback runs just before
        // Destroy.
        ActionHelper.PlayAction(gameObject, DelayAction.Create(duration), delegate
        {
            callback?.Invoke();
            Destroy(gameObject);
        }, true);
    }

    private void OnExplode()
    {
        // The effect is parented to the cell's parent, so it outlives the destroyed cell.
        Helper.Create(cellHelper.GetExplosion(_type), transform.parent, transform.position);
    }

    public void OnBonus(Action callback = null)
    {
        OnRemoved(callback);
    }

    private void AddSortingOrder(int deltaOrder)
    {
        Helper.TraverseComponentsInChildren<SpriteRenderer>(_monster.transform, delegate(SpriteRenderer spriteRenderer)
        {
            spriteRenderer.sortingOrder += deltaOrder;
        });
    }

    private void Update()
    {
        if (!_moveHelper.Finished)
        {
            if (_isHorizontalMove)
            {
                var position = transform.position;
                position.x = _moveHelper.Update();
                transform.position = position;
            }
            else
            {
                var position = transform.position;
                position.y = _moveHelper.Update();
                transform.position = position;
            }

            // Checked right after the step, so the trigger and callback fire in the same frame the
            // move finishes.
            if (_moveHelper.Finished)
            {
                if (_isHorizontalMove)
                {
                    _trigger = TriggerSlide;
                }
                else
                {
                    _trigger = TriggerFall;
                }

                if (_moveCallback != null)
                {
                    // Cleared before invoking, so the callback can set a new one for a later move.
                    var callback = _moveCallback;
                    _moveCallback = null;
                    callback.Invoke();
                }
            }
        }
        
        if (_trigger != TriggerNull)
        {
            _animator.SetTrigger(_trigger);
            _trigger = TriggerNull;
        }
    }

    public override string ToString()
    {
        return $"({_row},{_column}): {_type}";
    }
}
