using UnityEngine;

/// <summary>
/// Shows a combo's word. The prefabs are indexed by ComboType, None excluded.
/// </summary>
public class ComboHelper : MonoBehaviour
{
    private static readonly float Duration = 1.0f;

    [SerializeField]
    private GameObject[] _combos = new GameObject[3];

    public void CreateCombo(ComboType type, Transform parent, Vector3 position)
    {
        GameObject combo = Helper.Create(_combos[(int)type - 1], parent, position);
        ActionHelper.PlayAction(combo, DelayAction.Create(Duration), delegate ()
        {
            Destroy(combo);
        });
    }
}
