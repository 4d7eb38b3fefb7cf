/*
 * Keeps a pool of border objects used to highlight a set of cells. Construct preallocates inactive
 * borders. Highlight places one border over each cell, grows the pool when needed, raises each
 * cell's sorting order and hides any unused borders. Unhighlight hides the borders and lowers the
 * same cells again. Each Highlight raises cells and only Unhighlight lowers them, so the two calls
 * must alternate.
 */
using System.Collections.Generic;
using UnityEngine;

public class Border : MonoBehaviour
{
    public GameObject borderPrefab;

    private GameObject[] _borders;

    private List<Cell> _cells;
    
    private int _count;

    public void Construct(int capacity)
    {
        _borders = new GameObject[capacity];
        for (var i = 0; i < capacity; ++i)
        {
            var border = Helper.Create(borderPrefab, transform, Vector3.zero);
            border.SetActive(false);
            _borders[i] = border;
        }

        _count = 0;
    }
    
    public void Highlight(List<Cell> cells)
    {
        // The list is kept by reference, so Unhighlight lowers whatever it holds by then.
        _cells = cells;
        var oldSize = _borders.Length;

        _count = cells.Count;
        if (_count > oldSize)
        {
            System.Array.Resize(ref _borders, _count);
            var delta = _count - oldSize;
            // E.g. oldSize 3 and count 5 give delta 2, filling indices 3 and 4.
            for (var i = delta; i > 0; --i)
            {
                _borders[_count - i] = Helper.Create(borderPrefab, transform, Vector3.zero);
            }
        }

        for (var i = 0; i < _count; ++i)
        {
            var cell = cells[i];
            var position = cell.transform.position;
            // Raises the border 0.03 units above the cell centre.
            position.y += 0.03f;
            _borders[i].transform.position = position;
            _borders[i].SetActive(true);
            
            cell.Up();
        }

        // Only pre-existing slots are hidden; any slots added by the resize are all in use.
        for (var i = _count; i < oldSize; ++i)
        {
            _borders[i].SetActive(false);
        }
    }

    public void Unhighlight()
    {
        for (var i = 0; i < _count; ++i)
        {
            _borders[i].SetActive(false);
            _cells[i].Down();
        }
    }
}
