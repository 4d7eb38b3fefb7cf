/*
 * Runs one level of a tile-clearing puzzle on a grid of Cell objects. Cells settle toward row 0
 * and column 0. Pressing and then releasing on an orthogonally linked same-type group of at least
 * Settings.MinMatch cells removes that group and scores it. After each removal MoveCells first
 * drops cells down in every column, then slides non-empty columns left, and only when every column
 * has reported back does it check HasMatch; once no group is left, the remaining cells are scored
 * as a bonus and OnEndGame compares the score with the level target. One shared _isVisited grid
 * backs every group search, so each search clears or seeds it first. Update counts down idle
 * timers for random cell 'joke' animations and hint highlights, and Save and LoadGame carry the
 * level, score and cell types between scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class MainGame : SceneBehaviour, IBoardEventListener
{
	/// <summary>
	/// BonusDelay is the pause in seconds between the board running out of groups and OnBonus;
	/// EndGameDelay is the pause before the win or lose popup.
	/// </summary>
	private static readonly float BonusDelay = 0.5f;
	private static readonly float EndGameDelay = 0.5f;
	/// <summary>
	/// MaxAdjacent is the number of entries in RowOffsets and ColumnOffsets. Read pairwise, they
	/// give the four orthogonal neighbours in the order left, row + 1, right, row - 1, the same
	/// order FloodFill and IsExistMatch use.
	/// </summary>
	private static readonly int MaxAdjacent = 4;
	private static readonly int[] RowOffsets = { 0, 1, 0, -1 };
	private static readonly int[] ColumnOffsets = { -1, 0, 1, 0 };

	/// <summary>
	/// Peak scales of the ping-pong pulses: the target text after the target intro, and the score
	/// text whenever points land.
	/// </summary>
	private static readonly Vector3 MaxTargetScale = new Vector3(1.75f, 1.75f, 1.0f);
	private static readonly Vector3 MaxLevelScale = new Vector3(1.5f, 1.5f, 1.0f);

    /// <summary>
    /// Only the y position of _jumpMonsterTransform is read; it sets the height at which OnClear's
    /// sprites jump across.
    /// </summary>
    [Header("Clear")]

    [SerializeField]
    private Transform _jumpMonsterTransform = null;

    [SerializeField]
    private GameObject _jumpMonsterPrefab = null;

    /// <summary>
    /// The sprite for each jumping monster is picked at random, bounded by the array's actual
    /// length.
    /// </summary>
    [SerializeField]
    private Sprite[] _jumpMonsters = new Sprite[Settings.MaxMonster];

	[SerializeField]
	private Config _config = null;

	[SerializeField]
	private CellHelper _cellHelper = null;

	[SerializeField]
	private Camera _camera = null;

	[SerializeField]
	private Board _board = null;

	[SerializeField]
	private Border _border = null;

	[SerializeField]
	private Transform _targetTransform = null;

	[SerializeField]
	private Animator _targetAnimator = null;

    [SerializeField]
    private GameObject _completePrefab = null;

    private int _rows = Settings.Rows;

	private int _columns = Settings.Columns;

	/// <summary>
	/// The live board, indexed [row, column], with null for empty slots. Moves, removals and
	/// bonuses update it at once, before their animations finish, so searches see the settled
	/// layout.
	/// </summary>
	private Cell[,] _cells = null;

	/// <summary>
	/// Shuffled in place by OnJoke and GetHint so rows and columns are visited in random order.
	/// </summary>
	private int[] _rowIndices = null;

	private int[] _columnIndices = null;

	/// <summary>
	/// The group found on the last valid press; OnCellReleased reads it, so it relies on each
	/// release following its press.
	/// </summary>
	private List<Cell> _linkedCells = new List<Cell>(32);

	/// <summary>
	/// Groups that were pressed but not released as a removal; they stay selected until the next
	/// press clears them.
	/// </summary>
	private List<Cell> _highlightedCells = new List<Cell>(32);

	/// <summary>
	/// Combo state fed back into ComboTypeHelper.GetNextCombo on each removal; it resets when a
	/// removal is smaller than Settings.MinCombo.
	/// </summary>
	private ComboType _combo = ComboType.None;

	/// <summary>
	/// Starts true, so Save writes nothing until Start has built the board; OnEndGame sets it true
	/// again.
	/// </summary>
	private bool _isEnded = true;

    /// <summary>
    /// _isRemoving and _isMoving block presses while removal animations run and while cells settle.
    /// </summary>
    private bool _isRemoving = false;

    private bool _isMoving = false;

    /// <summary>
    /// Each of these limits its sound, fall or slide, to at most one play per MoveCells pass.
    /// </summary>
    private bool _isPlayedFall = false;

    private bool _isPlayedSlide = false;

    /// <summary>
    /// Counts the columns that have reported the end of the current fall or slide step; it is reset
    /// between the two steps.
    /// </summary>
    private int _moveCount = 0;

	private int _target = 0;

	private int _score = 0;

	/// <summary>
	/// Cell and time of the last valid press, compared on release against Settings.TouchDelayTime.
	/// </summary>
	private int _pressedRow = -1;

	private int _pressedColumn = -1;

	private float _pressedTime = 0.0f;

	/// <summary>
	/// Countdowns in seconds that Update decrements; a value of zero or below means the timer is
	/// stopped, and OnStopJoke and OnStopHint set it to -1.
	/// </summary>
	private float _jokeTime = 0.0f;

	private float _hintTime = 0.0f;

	/// <summary>
	/// Wrong presses since the last hint or removal.
	/// </summary>
	private int _hintWrongCount = 0;

	private bool _isHinting = false;

	/// <summary>
	/// True when the target intro should play before input opens, which is a fresh level; false
	/// when a saved board resumes.
	/// </summary>
	private bool _isShowTarget = false;

	private bool _isReachedTarget = false;

	/// <summary>
	/// The two halves of finishing a cleared board: whichever ends second calls OnEndGame.
	/// </summary>
	private bool _isClearFinished = false;

	private bool _isBonusFinished = false;

	/// <summary>
	/// Average score before this game's update, read by NeedToShowVideo.
	/// </summary>
	private int _averageScore = 0;

	/// <summary>
	/// Text of the debug level field in DoGUI.
	/// </summary>
	private string _levelText = "1";

	// UI

	[Header("UI")]
	public GameObject scorePrefab = null;
	public ComboHelper comboHelper = null;
	public GameObject targetPrefab = null;
	public GameObject pausePopupPrefab = null;
	public GameObject winPopupPrefab = null;
	public GameObject losePopupPrefab = null;
	public GameObject videoPopupPrefab = null;
	public Canvas canvas = null;
	public Transform scoreParent = null;
	public TextMesh levelText = null;
	public TextMesh scoreText = null;
	public TextMesh targetText = null;

	/// <summary>
	/// The displayed score lags _score: AddScore raises _score at once, and ShowScore catches
	/// _uiScore up when the floating score appears.
	/// </summary>
	private int _uiScore = 0;

	// Updates and inputs

    private void OnClear(Action callback)
    {
        // Plays the board-clear celebration. Either 8 or 9 sprites jump across (integer
        // Random.Range excludes its upper bound), each after a random delay of up to one second.
        // callback runs once, from the completion of the last one to finish.
        SoundManager.PlaySound(SoundID.Clear);

        int monsterCount = UnityEngine.Random.Range(8, 10);
        int remainingMonster = monsterCount;

        float width = Helper.GetWidth(Camera.main);
        // Start and end lie 3 units beyond each screen edge, mirrored around x = 0. For example, a
        // width of 10 gives beginX = -8, endX = 8 and a move of 16.
        float beginX = -width * 0.5f - 3.0f;
        float endX = -beginX;
        float y = _jumpMonsterTransform.position.y;
        Vector3 beginPosition = new Vector3(beginX, y, 0.0f);
        Vector3 deltaPosition = new Vector3(endX - beginX, 0.0f, 0.0f);

        for (int i = 0; i < monsterCount; i++)
        {
            BaseAction[] actions = new BaseAction[2];
            float height = UnityEngine.Random.Range(1.0f, 3.0f);
            int jumpCount = UnityEngine.Random.Range(4, 5);
            float jumpDuration = UnityEngine.Random.Range(1f, 1.5f);

            GameObject monster = Helper.Create(_jumpMonsterPrefab, _board.transform, beginPosition);
            SpriteRenderer spriteRenderer = monster.GetComponentInChildren<SpriteRenderer>();
            spriteRenderer.sprite = _jumpMonsters[UnityEngine.Random.Range(0, _jumpMonsters.Length)];

            actions[0] = DelayAction.Create(UnityEngine.Random.Range(0.0f, 1.0f));
            actions[1] = JumpAction.Create(deltaPosition, height, jumpCount, false, jumpDuration);

            SequenceAction action = SequenceAction.Create(actions);
            ActionHelper.PlayAction(monster, action, () =>
            {
                // All closures share remainingMonster, so only the final completion brings it to
                // zero.
                remainingMonster--;
                if (remainingMonster == 0)
                    callback();

                Destroy(monster);
            }, true);
        }
    }

    protected override string Name
	{
		get { return "MainGame"; }
	}

	protected override void Awake()
	{
		base.Awake();

		// Coming from the menu, the flag is consumed and the target animator keeps its state;
		// otherwise the animator is reset to normal.
		if (GamePrefs.MenuToMainGame)
			GamePrefs.MenuToMainGame = false;
		else
			_targetAnimator.SetTrigger(Constants.TriggerNormal);

		// A static field, so every Cell shares this scene's helper; setting it in Awake makes it
		// ready before AddCell creates cells.
		Cell.cellHelper = _cellHelper;
	}

	protected override void Start()
	{
		base.Start();
		// Input stays off until OnGameStart runs after the drop-in animation.
		SetInteractable(false);
		_board.Construct(_rows, _columns);
		_board.EventListener = this;
		_border.Construct(Settings.MaxMatch);
		_cells = new Cell[_rows, _columns];
		_rowIndices = ArrayHelper.GetIndices(_rows);
		_columnIndices = ArrayHelper.GetIndices(_columns);
		// InitMatch must come before LoadGame or NewGame, because AddCells groups cells through
		// the _isVisited grid it allocates.
		InitMatch();

		if (GamePrefs.GameData != null)
			LoadGame(GamePrefs.GameData);
		else
			NewGame();

		InitUI();
		// From here on Save writes the board.
		_isEnded = false;
		Singleton<Manager>.Instance.AddButtonDownEventHandler(OnButtonDown);
		Singleton<Manager>.Instance.AddButtonUpEventHandler(OnButtonUp);

		if (!SoundManager.IsPlayingMusic())
			SoundManager.PlayMusic(MusicID.BGM);

		Singleton<Manager>.Instance.ShowBanner();
	}

	private void OnDestroy()
	{
		SoundManager.SafeStopSound(SoundID.Clear);
		SoundManager.SafeStopSound(SoundID.Win);
		Manager.SafeRemoveButtonDownEventHandler(OnButtonDown);
		Manager.SafeRemoveButtonUpEventHandler(OnButtonUp);
		Manager.SafeHideBanner();
	}

	private void NewGame()
	{
		// A fresh board comes from the level config; the score is the one carried over in
		// GamePrefs.Score.
		_target = _config.GetTarget(GamePrefs.Level);
		_score = GamePrefs.Score;
		_isShowTarget = true;
		int[,] cells = GenerateMap(GamePrefs.Level);
		AddCells(cells);
	}

	private void LoadGame(GameData gameData)
	{
		// A save without cell data, such as the one OnEndGame writes after a win, starts the level
		// fresh with the target intro; a save with cells resumes that board without the intro.
		GamePrefs.Level = gameData.Level;
		_target = _config.GetTarget(gameData.Level);
		_score = gameData.Score;
		int[,] cells = gameData.Cells;

		if (cells == null)
		{
			cells = GenerateMap(gameData.Level);
			_isShowTarget = true;
		}
		else
		{
			_isShowTarget = false;
		}

		AddCells(cells);
	}

	private void ReplayCurrentLevel()
	{
		// Restarts the last reached level with the score it was entered with, discarding any saved
		// board.
		GamePrefs.Level = GamePrefs.LastLevel;
		GamePrefs.Score = GamePrefs.LastLevelScore;
		GamePrefs.GameData = null;
		SceneManager.LoadScene(Constants.MainGame);
	}

	private void OnGameStart()
	{
		// Runs once the drop-in from AddCells is done. A resumed board is checked straight away:
		// with no group left, it ends the game if empty or goes to the bonus otherwise. If groups
		// remain, MoveCells closes any gaps in the saved layout.
		if (_isShowTarget)
		{
			ShowTarget(OnGameStartCallback);
		}
		else
		{
			OnGameStartCallback();

			if (!HasMatch())
			{
				SetInteractable(false);
				OnStopJoke();
				OnStopHint();

				if (IsClear())
					OnEndGame(_score >= _target);
				else
					OnBonus();
			}
			else
			{
				MoveCells();
			}
		}
	}

	private void OnGameStartCallback()
	{
		SetInteractable(true);
		OnStartJoke();
		OnStartHint();

		CheckReachedTarget();
	}

	private void CheckReachedTarget()
	{
		// Fires once per scene, on the first call where the score has reached the target, from
		// either the game start or AddScore.
		if (!_isReachedTarget && _score >= _target)
		{
			_isReachedTarget = true;

			Vector3 startPosition = _board.transform.position;
			Vector3 targetPosition = _targetTransform.position;
			// The curve's control point takes the board's x and the target's y, so the badge rises
			// first and then bends toward the target.
			Vector3 p1 = new Vector3(startPosition.x, targetPosition.y, 0.0f);
			GameObject complete = Helper.Create(_completePrefab, scoreParent, startPosition);
			complete.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);

			ScaleAction scaleAction = ScaleAction.ScaleTo(new Vector3(2.0f, 2.0f, 1.0f), 0.1f, Ease.Linear, LerpDirection.PingPong);
			DelayAction delayAction = DelayAction.Create(1.0f);
			QuadBezierAction moveAction = QuadBezierAction.BezierTo(p1, targetPosition, 0.5f, false);
			ScaleAction scaleAction2 = ScaleAction.ScaleTo(new Vector3(0.1f, 0.1f, 1.0f), 0.5f, null, LerpDirection.Forward);

			// Sequence: a quick pulse to 2x and back, a one-second hold, then a half-second move
			// to the target while shrinking.
			SequenceAction action = SequenceAction.Create(new BaseAction[] { scaleAction, delayAction, ParallelAction.ParallelAll(new BaseAction[] { moveAction, scaleAction2 }) });
			ActionHelper.PlayAction(complete, action, delegate ()
			{
				SoundManager.PlaySound(SoundID.MissionComplete);
				_targetAnimator.SetTrigger(Constants.TriggerFinish);
				Destroy(complete);
			}, true);
		}
	}

	private int[,] GenerateMap(int level)
	{
		return _config.GetLevel(level).GetCells(_rows, _columns);
	}

	private void AddCells(int[,] cells)
	{
		// Cells drop in group by group in GetMatches order. All cells of a group share one delay,
		// and each next group waits a step that shrinks by 5%, so groups start at 0, 0.0475 and
		// 0.092625 s, and so on. OnGameStart is invoked half a second after the last group starts.
		List<List<Point>> matches = GetMatches(cells);
		int count = matches.Count;
		float delay = 0.0f;
		float duration = 0.05f;

		for (int i = 0; i < count; i++)
		{
			List<Point> match = matches[i];

			for (int j = 0, size = match.Count; j < size; j++)
			{
				Point point = match[j];
				int row = point.Y;
				int column = point.X;
				CellType type = (CellType)cells[row, column];
				StartCoroutine(AddCell(row, column, type, delay));
			}

			duration *= 0.95f;
			delay += duration;
		}

		Invoke("OnGameStart", delay + 0.5f);
	}

	/// <summary>
	/// Waits for the delay, spawns the cell half a unit above its slot and drops it in; the cell
	/// enters _cells only after the delay.
	/// </summary>
	private System.Collections.IEnumerator AddCell(int row, int column, CellType type, float delay)
	{
		yield return new WaitForSeconds(delay);

		Vector3 position = _board.GetPosition(row, column);
		float y = position.y;
		position.y += 0.5f;
		GameObject cellObject = Helper.Create(_cellHelper.GetMonster(type), _board.transform, position);
		Cell cell = cellObject.GetComponent<Cell>();
		cell.Construct(row, column, type, _rows - 1 - row);
		cell.MoveDown(y);
		_cells[row, column] = cell;
	}

	private bool IsEmptyColumn(int column)
	{
		// Because cells settle toward row 0, an empty row 0 means the whole column is empty; this
		// holds only once the fall step has run.
		return _cells[0, column] == null;
	}

	private void MoveDown(Cell cell, int row)
	{
		// Writes the new slot before clearing the old one and only then starts the animation, so
		// the grid is final before anything moves.
		int column = cell.Column;
		_cells[row, column] = cell;
		_cells[cell.Row, column] = null;
		cell.Row = row;
		cell.MoveDown(_board.GetPositionY(row));
	}

	private void MoveLeft(Cell cell, int column)
	{
		int row = cell.Row;
		_cells[row, column] = cell;
		_cells[row, cell.Column] = null;
		cell.Column = column;
		cell.MoveLeft(_board.GetPositionX(column));
	}

	private void MoveDown(int column, Action callback)
	{
		// Compacts one column toward row 0. count holds the empty slots seen so far, and each cell
		// drops by that many; for example, rows 0..4 = A, empty, B, empty, C moves B to row 1 and
		// C to row 2. callback runs immediately if nothing moved; otherwise it becomes the
		// MoveCallback of the topmost moved cell.
		int count = 0;
		Cell firstCell = null;
		Cell lastCell = null;

		for (int row = 0; row < _rows; row++)
		{
			Cell cell = _cells[row, column];

			if (cell == null)
			{
				count++;
			}
			else if (count > 0)
			{
				MoveDown(cell, row - count);

				if (firstCell == null)
					firstCell = cell;

				lastCell = cell;
			}
		}

		if (lastCell != null)
		{
            // The first column in a pass that has cells to move also plays the fall sound.
            if (_isPlayedFall)
            {
                lastCell.MoveCallback = callback;
            }
            else
            {
                _isPlayedFall = true;
                SoundManager.PlaySound(SoundID.Fall);

                if (firstCell != lastCell)
                {
                    firstCell.MoveCallback = delegate ()
                    {
                    };

                    lastCell.MoveCallback = callback;
                }
                else
                {
                    lastCell.MoveCallback = delegate ()
                    {
                        callback();
                    };
                }
            }
		}
		else
		{
			callback();
		}
	}

	private void MoveLeft(int column, Action callback)
	{
		// Slides a whole column left over the run of empty columns directly to its left. Columns
		// are handled in increasing order and the grid updates at once, so each gap already
		// reflects earlier slides. For example, with column 0 filled, columns 1 and 2 empty and
		// columns 3 and 4 filled, column 3 moves to 1 and then column 4 moves to 2.
		if (IsEmptyColumn(column))
		{
			callback();
			return;
		}

		int gap = GetLeftGap(column);
		Cell firstCell = null;
		Cell lastCell = null;

		if (gap > 0)
		{
			int newColumn = column - gap;

			for (int row = 0; row < _rows; row++)
			{
				Cell cell = _cells[row, column];

				// After the fall step the cells are packed from row 0, so the first empty slot
				// ends the column.
				if (cell == null)
					break;

				MoveLeft(cell, newColumn);

				if (firstCell == null)
					firstCell = cell;

				lastCell = cell;
			}
		}

		if (lastCell != null)
		{
            if (_isPlayedSlide)
            {
                lastCell.MoveCallback = callback;
            }
            else
            {
                _isPlayedSlide = true;
                SoundManager.PlaySound(SoundID.Slide);

                if (firstCell != lastCell)
                {
                    firstCell.MoveCallback = delegate ()
                    {
                    };

                    lastCell.MoveCallback = callback;
                }
                else
                {
                    lastCell.MoveCallback = delegate ()
                    {
                        callback();
                    };
                }
            }
		}
		else
		{
			callback();
		}
	}

	private int GetLeftGap(int column)
	{
		// Counts consecutive empty columns immediately to the left; it is 0 for column 0 or when
		// the left neighbour holds cells.
		int gap = 0;

		for (int i = column - 1; i >= 0; i--)
		{
			if (!IsEmptyColumn(i))
				return gap;

			gap++;
		}

		return gap;
	}

    private void MoveCells()
    {
        // Starts the two-phase settle. Every column's fall callback goes to OnMoveDownFinished,
        // and the slide step begins only after _columns of them have arrived, so the count relies
        // on one callback per column.
        _isMoving = true;
        _moveCount = 0;
        _isPlayedFall = false;
        _isPlayedSlide = false;

        for (int i = 0; i < _columns; i++)
            MoveDown(i, OnMoveDownFinished);
    }

    private void OnMoveDownFinished()
    {
        _moveCount++;

        if (_moveCount == _columns)
        {
            _moveCount = 0;

            for (int i = 0; i < _columns; i++)
                MoveLeft(i, OnMoveLeftFinished);
        }
    }

    private void OnMoveLeftFinished()
    {
        _moveCount++;

        if (_moveCount == _columns)
        {
            _isMoving = false;

			// If groups remain, play continues. Otherwise input and both timers stop, and OnBonus
			// follows after BonusDelay.
			if (!HasMatch())
			{
				SetInteractable(false);
				OnStopJoke();
				OnStopHint();
				Invoke("OnBonus", BonusDelay);
			}
		}
	}

	private void OnStartJoke()
	{
		_jokeTime = UnityEngine.Random.Range(Settings.JokeMinDelayTime, Settings.JokeMaxDelayTime);
	}

	private void OnJoke()
	{
		// Skipped while a hint is showing, with the timer re-armed. Otherwise cells are visited in
		// random order until one accepts the joke, and then the timer is re-armed; if none
		// accepts, the timer stays expired.
		if (_isHinting)
		{
			OnStartJoke();
			return;
		}

		ArrayHelper.Shuffle(_rowIndices);

		for (int i = 0; i < _rows; i++)
		{
			int row = _rowIndices[i];
			ArrayHelper.Shuffle(_columnIndices);

			for (int j = 0; j < _columns; j++)
			{
				int column = _columnIndices[j];
				Cell cell = _cells[row, column];

				if ((cell != null) && (cell.OnJoke()))
				{
					OnStartJoke();
					return;
				}
			}
		}
	}

	private void OnStopJoke()
	{
		_jokeTime = -1.0f;
	}

	private void OnStartHint()
	{
		_hintTime = UnityEngine.Random.Range(Settings.HintMinDelayTime, Settings.HintMaxDelayTime);
	}

	private void OnHint()
	{
		// Reuses _hintCells if it is still exactly one whole group; otherwise GetHint picks a new
		// group. Either way the countdown stops and _isHinting is set; if neither finds a group,
		// nothing is shown.
		int count = _hintCells.Count;

		if (IsValidMatch(_hintCells))
		{
			for (int i = 0; i < count; i++)
				_hintCells[i].OnHint();

			_hintTime = -1.0f;
			_isHinting = true;
		}
		else if (GetHint(_hintCells))
		{
			count = _hintCells.Count;

			for (int i = 0; i < count; i++)
				_hintCells[i].OnHint();

			_hintTime = -1.0f;
			_isHinting = true;
		}
	}

	private void OnStopHint()
	{
		// Unhints the cells but keeps the list, so the next OnHint can show the same group again.
		if (_isHinting)
		{
			for (int i = 0, size = _hintCells.Count; i < size; i++)
				_hintCells[i].OnUnhint();

			_isHinting = false;
		}

		_hintTime = -1.0f;
	}

	private void OnButtonDown()
	{
		// The joke countdown pauses while input is held and restarts on release.
		OnStopJoke();
	}

	private void OnButtonUp()
	{
		OnStartJoke();
	}

	private int GetScore(int match)
	{
		return _config.GetScore(match);
	}

	private Vector3 GetScorePosition(List<Cell> cells)
	{
		// Returns the centre of the group's bounding box in board coordinates. For example,
		// columns 2 to 4 on row 1 give the x midway between the positions of columns 2 and 4, at
		// row 1's y.
		int count = cells.Count;
		int minColumn = int.MaxValue;
		int maxColumn = int.MinValue;
		int minRow = int.MaxValue;
		int maxRow = int.MinValue;

		for (int i = 0; i < count; i++)
		{
			int row = cells[i].Row;
			int column = cells[i].Column;

			if (column < minColumn)
				minColumn = column;

			if (column > maxColumn)
				maxColumn = column;

			if (row < minRow)
				minRow = row;

			if (row > maxRow)
				maxRow = row;
		}

		float x1 = _board.GetPositionX(minColumn);
		float x2 = _board.GetPositionX(maxColumn);
		float y1 = _board.GetPositionY(minRow);
		float y2 = _board.GetPositionY(maxRow);
		return new Vector3((x1 + x2) * 0.5f, (y1 + y2) * 0.5f, 0.0f);
	}

	private void AddScore(int score)
	{
		// Also raises the stored highscore and checks the target, but leaves _uiScore alone.
		_score += score;

		if (_score > GamePrefs.Highscore)
			GamePrefs.Highscore = _score;

		CheckReachedTarget();
	}

	private void OnBonus()
	{
		// On a cleared board, one ClearBonus is awarded, and the game ends when both this floating
		// score and OnClear's jump have finished. Otherwise every remaining cell, from the top row
		// down and left to right, is taken one by one through DelayCallFuncAction for CellBonus
		// each, and the last scheduled cell's floating score ends the game.
		if (IsClear())
		{
			int score = Settings.ClearBonus;
			AddScore(score);
			ShowScore(score, _board.transform.position, delegate ()
			{
				_isBonusFinished = true;

				if (_isClearFinished)
					OnEndGame(_score >= _target);
			});
		}
		else
		{
			List<Cell> cells = new List<Cell>(32);

			for (int row = _rows - 1; row >= 0; row--)
			{
				for (int column = 0; column < _columns; column++)
				{
					if (_cells[row, column] != null)
						cells.Add(_cells[row, column]);
				}
			}

			int bonus = Settings.CellBonus;
			int count = cells.Count;
            ActionHelper.PlayAction(gameObject, DelayCallFuncAction.Create(0.1f, 0.95f, count, (int index) =>
            {
                Cell cell = cells[index];
                SoundManager.PlaySound(SoundID.Bonus);
                // The slot is cleared when this cell's bonus starts, so the grid stays in step.
                _cells[cell.Row, cell.Column] = null;
                AddScore(bonus);
                cell.OnBonus(delegate ()
                {
                    if (index < count - 1)
                    {
                        ShowScore(bonus, cell.transform.position, null);
                    }
                    else
                    {
                        ShowScore(bonus, cell.transform.position, delegate ()
                        {
                            OnEndGame(_score >= _target);
                        });
                    }
                });
            }), null, true);
		}
	}

	private bool IsClear()
	{
		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
			{
				if (_cells[row, column] != null)
					return false;
			}
		}

		return true;
	}

	private void OnEndGame(bool isWin)
	{
		// A win advances the level, carries the score forward, makes that level the restart point
		// and saves a GameData with no cells, so the next load starts the new level fresh. A loss
		// records the lost level, resets level progress and updates the running average as (old *
		// (F - 1) + score) / F in integer arithmetic; for example, F = 4, old = 1000 and score =
		// 2000 give 1250.
		SoundManager.StopMusic();
		Singleton<Manager>.Instance.HideBanner();

		if (!GamePrefs.AdsEnabled && GamePrefs.Level >= Settings.AdsMinLevel)
			GamePrefs.AdsEnabled = true;

		_isEnded = true;

		if (isWin)
		{
			SoundManager.PlaySound(SoundID.Win);
			Singleton<Manager>.Instance.LogEvent("Win", string.Format("Level {0}", GamePrefs.Level), _score.ToString(), 1);

			GamePrefs.Level++;
			GamePrefs.Score = _score;
			GamePrefs.LastLevel = GamePrefs.Level;
			GamePrefs.LastLevelScore = _score;

			GameData gameData = new GameData();
			gameData.Level = GamePrefs.Level;
			gameData.Score = _score;
			gameData.Save(Constants.SaveFileName);
			GamePrefs.GameData = gameData;
		}
		else
		{
			SoundManager.PlaySound(SoundID.Lose);
			Singleton<Manager>.Instance.LogEvent("Lose", string.Format("Level {0}", GamePrefs.Level), _score.ToString(), 1);
			GamePrefs.LoseLevel = GamePrefs.Level;
			GamePrefs.ResetLevel();

			_averageScore = GamePrefs.AverageScore;

			// A negative stored average means none yet, so it is seeded with the target of
			// Settings.AverageLevel.
			if (_averageScore < 0)
				_averageScore = _config.GetTarget(Settings.AverageLevel);

			GamePrefs.AverageScore = (_averageScore * (Settings.AverageFactor - 1) + _score) / Settings.AverageFactor;
		}

		Invoke(isWin ? "ShowWinPopup" : "ShowLosePopup", EndGameDelay);
	}

	private bool IsEmptyCell(int row, int column)
	{
		// Coordinates outside the grid count as empty, so the press and release handlers accept
		// any coordinates.
		if ((row < 0) || (row >= _rows))
			return true;

		if ((column < 0) || (column >= _columns))
			return true;

		return (_cells[row, column] == null);
	}

	private void UnhighlightCells()
	{
		int count = _highlightedCells.Count;

		if (count > 0)
		{
			for (int i = 0; i < count; i++)
				_highlightedCells[i].OnUnselected();

			_highlightedCells.Clear();
		}
	}

	private void SetGameEnabled(bool enabled)
	{
		_board.Interactable = enabled;
	}

	private void SetInteractable(bool interactable)
	{
		SetUIEnabled(interactable);
		SetGameEnabled(interactable);
	}

    // IBoardEventListener

    public bool OnCellPressed(int row, int column)
	{
		if (IsEmptyCell(row, column))
			return false;

		OnStopJoke();

        if (_isRemoving || _isMoving)
            return false;

        UnhighlightCells();
		ClearVisitedCells();
		_linkedCells.Clear();
		FloodFill(row, column, _linkedCells);
		int count = _linkedCells.Count;

		if (count >= Settings.MinMatch)
		{
			SoundManager.PlaySound(SoundID.SelectCorrect);
			OnStopHint();
			_pressedRow = row;
			_pressedColumn = column;
			_pressedTime = Time.time;

			for (int i = 0; i < count; i++)
				_linkedCells[i].OnSelected();

			_border.Highlight(_linkedCells);
		}
		else
		{
			SoundManager.PlaySound(SoundID.SelectWrong);

			for (int i = 0; i < count; i++)
				_linkedCells[i].OnWrongSelected();
		}

		return true;
	}

	public void OnCellReleased(int row, int column)
	{
		OnStartJoke();
		int count = _linkedCells.Count;

		if (count < Settings.MinMatch)
		{
			// wrong match
			if (!_isHinting)
			{
				_hintWrongCount++;

				if (_hintWrongCount >= Settings.HintWrongCount)
				{
					OnHint();
					_hintWrongCount = 0;
				}
				else
					OnStartHint();
			}
		}
		else
		{
			// correct match
			_border.Unhighlight();

			if (IsEmptyCell(row, column) || (Time.time - _pressedTime > Settings.TouchDelayTime) || (!IsSameMatch(_pressedRow, _pressedColumn, row, column)))
			{
				// highlight
				for (int i = 0; i < count; i++)
					_highlightedCells.Add(_linkedCells[i]);
			}
			else
			{
				SoundManager.PlaySound(SoundID.Explode);

				// Checked before removal: true when this group is every cell left, so the clear
				// celebration runs alongside the removal.
				if (IsLastMatch(_linkedCells))
				{
					OnClear(delegate ()
					{
						_isClearFinished = true;

						if (_isBonusFinished)
							OnEndGame(_score >= _target);
					});
				}

				if (count < Settings.MinCombo)
				{
					_combo = ComboType.None;
				}
				else
				{
					_combo = ComboTypeHelper.GetNextCombo(_combo, count);

					if (_combo == ComboType.Wonderful)
						SoundManager.PlaySound(SoundID.Wonderful, SoundType.Only);
					else if (_combo == ComboType.Excellent)
						SoundManager.PlaySound(SoundID.Excellent, SoundType.Only);
					else if (_combo == ComboType.Fantastic)
						SoundManager.PlaySound(SoundID.Fantastic, SoundType.Only);

					ShowCombo(_combo, _board.transform.position);
				}

				OnStartHint();
				_hintWrongCount = 0;

				// remove
				_isRemoving = true;
				int score = GetScore(count);
				AddScore(score);
				Vector3 position = GetScorePosition(_linkedCells);

				for (int i = 0; i < count; i++)
				{
					Cell cell = _linkedCells[i];

					// A hint that overlaps the removed group is dropped, so the next OnHint finds
					// a fresh group.
					if (_hintCells.Contains(cell))
						_hintCells.Clear();

					// Only the last cell's removal callback resumes play: it unlocks presses,
					// shows the score and settles the board.
					_cells[cell.Row, cell.Column] = null;

                    if (i < count - 1)
                    {
                        cell.OnRemoved(null);
                    }
                    else
                    {
                        cell.OnRemoved(delegate ()
                        {
                            _isRemoving = false;
                            ShowScore(score, position);
                            MoveCells();
                        });
                    }
				}
			}
		}
	}

	public bool Save()
	{
		if (_isEnded)
			return false;

		int[,] cells = new int[_rows, _columns];

		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
			{
				if (_cells[row, column] != null)
					cells[row, column] = (int)_cells[row, column].Type;
				else
					cells[row, column] = -1;
			}
		}

		GameData gameData = new GameData();
		gameData.Level = GamePrefs.Level;
		gameData.Score = _score;
		gameData.Cells = cells;
		return gameData.Save(Constants.SaveFileName);
	}

	private void Update()
	{
		if (_jokeTime > 0.0f)
		{
			_jokeTime -= Time.deltaTime;

			if (_jokeTime <= 0.0f)
				OnJoke();
		}

		if (_hintTime > 0.0f)
		{
			_hintTime -= Time.deltaTime;

			if (_hintTime <= 0.0f)
				OnHint();
		}
	}

	// GAME CORE

	private bool[,] _isVisited;

	private void InitMatch()
	{
		_isVisited = new bool[_rows, _columns];
	}

	private void ClearVisitedCells()
	{
		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
				_isVisited[row, column] = false;
		}
	}

	private List<List<Point>> GetMatches(int[,] cells)
	{
		List<List<Point>> matches = new List<List<Point>>(20);

		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
				_isVisited[row, column] = (cells[row, column] < 0);
		}

		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
			{
				if (!_isVisited[row, column])
				{
					List<Point> points = new List<Point>(10);
					points.Add(new Point(column, row));
					_isVisited[row, column] = true;
					Try(cells, row, column, points);
					matches.Add(points);
				}
			}
		}

		return matches;
	}

	private List<Cell> _hintCells = new List<Cell>(32);

	private bool GetHint(List<Cell> cells)
	{
		if (cells.Count > 0)
			cells.Clear();

		ClearVisitedCells();
		// Random visit
		ArrayHelper.Shuffle(_rowIndices);

		for (int i = 0; i < _rows; i++)
		{
			int row = _rowIndices[i];
			ArrayHelper.Shuffle(_columnIndices);

			for (int j = 0; j < _columns; j++)
			{
				int column = _columnIndices[j];
				Cell cell = _cells[row, column];

				if (cell != null)
				{
					FloodFill(row, column, cells);
					int count = cells.Count;

					if (count >= Settings.MinMatch)
						return true;

					cells.Clear();
				}
			}
		}

		return false;
	}

	private void Try(int[,] cells, int row, int column, List<Point> points)
	{
		int type = cells[row, column];

		for (int i = 0; i < MaxAdjacent; i++)
		{
			int row2 = row + RowOffsets[i];
			int column2 = column + ColumnOffsets[i];

			if ((row2 < 0) || (row2 >= _rows))
				continue;

			if ((column2 < 0) || (column2 >= _columns))
				continue;

			if (_isVisited[row2, column2])
				continue;

			if (cells[row2, column2] != type)
				continue;

			points.Add(new Point(column2, row2));
			_isVisited[row2, column2] = true;
			Try(cells, row2, column2, points);
		}
	}

	private bool IsValidMatch(List<Cell> cells)
	{
		int count = cells.Count;

		if (count < Settings.MinMatch)
			return false;

		ClearVisitedCells();
		int row = cells[0].Row;
		int column = cells[0].Column;
		List<Cell> foundCells = new List<Cell>(count);
		FloodFill(row, column, foundCells);

		if (foundCells.Count != count)
			return false;

		for (int i = 0; i < count; i++)
		{
			if (!foundCells.Contains(cells[i]))
				return false;
		}

		return true;
	}

	private bool HasMatch()
	{
		ClearVisitedCells();

		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
			{
				Cell cell = _cells[row, column];

				if ((cell != null) && IsExistMatch(row, column, cell.Type, Settings.MinMatch))
					return true;
			}
		}

		return false;
	}

	private bool IsExistMatch(int row, int column, CellType type, int count)
	{
		if (!_isVisited[row, column])
		{
			_isVisited[row, column] = true;

			if (count == 1)
				return true;

			if ((column > 0) && ((_cells[row, column - 1] != null) && (_cells[row, column - 1].Type == type)))
			{
				if (IsExistMatch(row, column - 1, type, count - 1))
					return true;
			}

			if ((row < _rows - 1) && ((_cells[row + 1, column] != null) && (_cells[row + 1, column].Type == type)))
			{
				if (IsExistMatch(row + 1, column, type, count - 1))
					return true;
			}

			if ((column < _columns - 1) && ((_cells[row, column + 1] != null) && (_cells[row, column + 1].Type == type)))
			{
				if (IsExistMatch(row, column + 1, type, count - 1))
					return true;
			}

			if ((row > 0) && ((_cells[row - 1, column] != null) && (_cells[row - 1, column].Type == type)))
			{
				if (IsExistMatch(row - 1, column, type, count - 1))
					return true;
			}
		}

		return false;
	}

	private void FloodFill(int row, int column, List<Cell> cells)
	{
		if (_isVisited[row, column])
			return;

		_isVisited[row, column] = true;
		cells.Add(_cells[row, column]);
		CellType type = _cells[row, column].Type;

		if ((column > 0) && ((_cells[row, column - 1] != null) && (_cells[row, column - 1].Type == type)))
			FloodFill(row, column - 1, cells);

		if ((row < _rows - 1) && ((_cells[row + 1, column] != null) && (_cells[row + 1, column].Type == type)))
			FloodFill(row + 1, column, cells);

		if ((column < _columns - 1) && ((_cells[row, column + 1] != null) && (_cells[row, column + 1].Type == type)))
			FloodFill(row, column + 1, cells);

		if ((row > 0) && ((_cells[row - 1, column] != null) && (_cells[row - 1, column].Type == type)))
			FloodFill(row - 1, column, cells);
	}

	private bool IsSameMatch(int row1, int column1, int row2, int column2)
	{
		CellType type1 = _cells[row1, column1].Type;
		CellType type2 = _cells[row2, column2].Type;

		if (type1 != type2)
			return false;

		ClearVisitedCells();
		return FloodFind(row1, column1, row2, column2);
	}

	private bool FloodFind(int row1, int column1, int row2, int column2)
	{
		if (_isVisited[row1, column1])
			return false;

		_isVisited[row1, column1] = true;
		CellType type1 = _cells[row1, column1].Type;

		if (IsAdjacent(row1, column1, row2, column2))
			return (_cells[row2, column2].Type == type1);

		if ((column1 > 0) && ((_cells[row1, column1 - 1] != null) && (_cells[row1, column1 - 1].Type == type1)) && FloodFind(row1, column1 - 1, row2, column2))
			return true;

		if ((row1 < _rows - 1) && ((_cells[row1 + 1, column1] != null) && (_cells[row1 + 1, column1].Type == type1)) && FloodFind(row1 + 1, column1, row2, column2))
			return true;

		if ((column1 < _columns - 1) && ((_cells[row1, column1 + 1] != null) && (_cells[row1, column1 + 1].Type == type1)) && FloodFind(row1, column1 + 1, row2, column2))
			return true;

		if ((row1 > 0) && ((_cells[row1 - 1, column1] != null) && (_cells[row1 - 1, column1].Type == type1)) && FloodFind(row1 - 1, column1, row2, column2))
			return true;

		return false;
	}

	private bool IsAdjacent(int row1, int column1, int row2, int column2)
	{
		if (row1 == row2)
			return ((column2 == column1 - 1) || (column2 == column1 + 1));

		if (column1 == column2)
			return ((row2 == row1 - 1) || (row2 == row1 + 1));

		return false;
	}

	private bool IsLastMatch(List<Cell> cells)
	{
		int count = cells.Count;

		for (int row = 0; row < _rows; row++)
		{
			for (int column = 0; column < _columns; column++)
			{
				if (_cells[row, column] != null)
				{
					if (count == 0)
						return false;

					count--;
				}
			}
		}

		return true;
	}

	// UI

	private void InitUI()
	{
		// The level is shown with two digits, so 7 shows as "07"; the debug field is preset to the
		// next level.
		_uiScore = _score;
		levelText.text = string.Format("{0:00}", GamePrefs.Level);
		scoreText.text = Helper.ToScoreString(_uiScore);
		targetText.text = Helper.ToScoreString(_target);
		_levelText = (GamePrefs.Level + 1).ToString();
	}

    private GameObject ShowScore(int score, Vector3 position, Action callback = null)
    {
        // Stops any running pulse and resets the scale, so rapid scores don't compound, then
        // spawns a floating score that is handed the callback.
        _uiScore += score;
        scoreText.text = Helper.ToScoreString(_uiScore);

        // stop previous action
        ActionHelper.StopAction(scoreText.gameObject, false);
        scoreText.transform.localScale = Vector3.one;

        BaseAction baseAction = ScaleAction.ScaleTo(MaxLevelScale, 0.1f, Ease.Linear, LerpDirection.PingPong);
        ActionHelper.PlayAction(scoreText.gameObject, baseAction, null, true);

        GameObject scoreObj = Helper.Create(scorePrefab, scoreParent, position);
        FloatScore floatScore = scoreObj.GetComponent<FloatScore>();
        floatScore.Construct(score, callback);
        return scoreObj;
    }

	private void ShowCombo(ComboType type, Vector3 position)
	{
		comboHelper.CreateCombo(type, scoreParent, position);
	}

	private void ShowTarget(Action callback)
	{
		// Shows the target intro; when it reports back, the target text pulses and the game
		// starts.
		GameObject targetObj = Helper.CreateUI(targetPrefab, canvas.transform);
		Target target = targetObj.GetComponent<Target>();
		target.Construct(GamePrefs.Level, _target, _score, delegate ()
		{
			BaseAction targetAction = ScaleAction.ScaleTo(MaxTargetScale, 0.2f, Ease.Linear, LerpDirection.PingPong);
			ActionHelper.PlayAction(targetText.gameObject, targetAction, null, true);
			callback();
		});
	}

	private void ShowWinPopup()
	{
		// The win popup's callback returns the target animator to its normal state.
		SetUIEnabled(true);
		GameObject winPopupObj = Helper.CreateUI(winPopupPrefab, canvas.transform);
		WinPopup winPopup = winPopupObj.GetComponent<WinPopup>();
		winPopup.Construct(_target, _score, delegate ()
		{
			_targetAnimator.SetTrigger(Constants.TriggerNormal);
		});
	}

	private void ShowLosePopup()
	{
		// The video option goes to the lose popup only when NeedToShowVideo holds and the device
		// is online; a null callback means the option is not offered.
		SetUIEnabled(true);
		GameObject losePopupObj = Helper.CreateUI(losePopupPrefab, canvas.transform);
		LosePopup losePopup = losePopupObj.GetComponent<LosePopup>();

		Action callback = null;

		if (NeedToShowVideo() && Helper.IsOnline())
			callback = ShowVideo;

		losePopup.Construct(_target, _score, callback);
	}

	private bool NeedToShowVideo()
	{
		// Requires ads enabled, no video watched yet, a lost level above 1, and a score at least
		// the previous average.
		return (GamePrefs.AdsEnabled && !GamePrefs.VideoWatched && (GamePrefs.LoseLevel > 1) && (_score >= _averageScore));
	}

	private void ShowVideo()
	{
        // A finished video marks the reward as used and replays the last level; a skipped one
        // removes the video option from the open lose popup.
        Singleton<Manager>.Instance.ShowVideo((VideoResult result) =>
        {
            string parameter = string.Format("Level {0}", GamePrefs.LoseLevel);

            if (result == VideoResult.Finished)
            {
                Singleton<Manager>.Instance.LogEvent(Constants.VideoAds, parameter, Constants.WatchVideo, 1);
                GamePrefs.VideoPopup = false;
                GamePrefs.VideoWatched = true;
                ReplayCurrentLevel();
            }
            else
            {
                Singleton<Manager>.Instance.LogEvent(Constants.VideoAds, parameter, Constants.SkipVideo, 1);
                LosePopup losePopup = FindObjectOfType<LosePopup>();

                if (losePopup != null)
                    losePopup.VideoCallback = null;
            }
        });
	}

	public void Pause()
	{
		// Only the board is disabled, so the pause popup's UI still works; Resume re-enables the
		// board and restarts the joke timer.
		OnButtonClick("Pause", SoundID.Next);
		OnStopJoke();
		SetGameEnabled(false);
		Helper.CreateUI(pausePopupPrefab, canvas.transform);
	}

	public void Resume()
	{
		SetGameEnabled(true);
		OnStartJoke();
	}

	public static void Replay()
	{
		// Resets all stored progress and reloads the scene.
		GamePrefs.Reset();
		SceneManager.LoadScene(Constants.MainGame);
	}

	public static void Menu()
	{
		// Saves the running board first so LoadGame can resume it; Save refuses once the game has
		// ended.
		MainGame mainGame = FindObjectOfType<MainGame>();

		if (mainGame != null)
			mainGame.Save();

		SceneManager.LoadScene(Constants.Menu);
	}
		
	public void DoGUI()
	{
		// Debug controls. After a loss with ads enabled, they toggle the video option or replay;
		// during play, they jump to a level, add score, clear the board, or force a win or loss.
		if (_isEnded)
		{
			if ((_score < _target) && GamePrefs.AdsEnabled)
			{
				if (GUILayout.Button("Toggle Video"))
				{
					LosePopup losePopup = FindObjectOfType<LosePopup>();

					if (losePopup != null)
						losePopup.VideoCallback = (losePopup.VideoCallback == null) ? ShowVideo : (Action)null;
				}

				if (GUILayout.Button("Replay"))
				{
					ReplayCurrentLevel();
				}
			}
		}
		else
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Level:");
			_levelText = GUILayout.TextField(_levelText, GUILayout.Width(100));

			if (GUILayout.Button("Go"))
			{
				// The level is clamped to 1..MaxLevel, and the entry score is the previous level's
				// target, or 0 for level 1.
				int level = Mathf.Clamp(Helper.ToInt(_levelText, 1), 1, Settings.MaxLevel);
				GamePrefs.Level = level;
				GamePrefs.Score = (level > 1) ? _config.GetTarget(level - 1) : 0;
				GamePrefs.LastLevel = GamePrefs.Level;
				GamePrefs.LastLevelScore = GamePrefs.Score;

				if (GamePrefs.Score > GamePrefs.Highscore)
					GamePrefs.Highscore = GamePrefs.Score;

				GamePrefs.GameData = null;
				SceneManager.LoadScene(Constants.MainGame);
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();

			if (GUILayout.Button("Add score"))
			{
				AddScore(100);
				_uiScore += 100;
				scoreText.text = Helper.ToScoreString(_uiScore);
			}

			if (GUILayout.Button("Clear"))
			{
				// Destroys the cells without animation, then starts both halves of the
				// cleared-board sequence, so OnEndGame runs once both have finished.
				for (int row = 0; row < _rows; row++)
				{
					for (int column = 0; column < _columns; column++)
					{
						Cell cell = _cells[row, column];

						if (cell != null)
						{
							_cells[row, column] = null;
							UnityEngine.Object.Destroy(cell.gameObject);
						}
					}
				}

                OnClear(delegate ()
                {
                    _isClearFinished = true;

                    if (_isBonusFinished)
                        OnEndGame(_score >= _target);
                });
				OnBonus();
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();

			if (GUILayout.Button("Win"))
			{
				if (_score < _target)
				{
					AddScore(_target - _score);
					_uiScore = _score;
					scoreText.text = Helper.ToScoreString(_uiScore);
				}

				SetGameEnabled(false);
				OnEndGame(true);
			}

			if (GUILayout.Button("Lose"))
			{
				if (_score >= _target)
				{
					// Adds target - score - 1, leaving the score at exactly one below the target.
					AddScore(_target - _score - 1);
					_uiScore = _score;
					scoreText.text = Helper.ToScoreString(_uiScore);
				}

				SetGameEnabled(false);
				OnEndGame(false);
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
}
