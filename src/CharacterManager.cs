/*
 * Spawns, tracks and despawns characters through ObjectPool, and answers spatial queries about
 * them. Awake builds a shared table of localized line variants and one pool of 50 per prefab.
 * CreateCharacter spawns from a pool, registers the character with CollisionManager and sorts it
 * into team lists. Removal has two steps: RemoveCharacter takes the character out of collision at
 * once and queues it, and the next Update calls OnRemove and recycles it. The query methods scan
 * _instanceList, which only AddCharacter fills, and skip dead characters; in rescue scroll stages
 * Update also takes the camera off follow while zombies remain.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CharacterManager : Singleton<CharacterManager>
{
    /// <summary>
    /// Slot n-1 holds the prefab for character type value n, and that prefab's name is the pool key
    /// used for spawning and recycling. Null slots get no pool.
    /// </summary>
    public GameObject[] _prefabs;

    /// <summary>
    /// Source for every query method. It is filled only by AddCharacter, which ignores duplicates,
    /// and emptied by the removal paths in Update and Clear.
    /// </summary>
    List<Character> _instanceList = new List<Character>();

    [HideInInspector]
    public Queue<Character> _removeQueue = new Queue<Character>();

    public List<Character> _deadReady = new List<Character>();

    public CharacterPlayer Player;

    /// <summary>
    /// Every character made by CreateCharacter; Clear walks this list to recycle them all.
    /// </summary>
    public List<Character> AllCharacterList = new List<Character>();

    /// <summary>
    /// Its count drives the rescue-stage camera switch in Update.
    /// </summary>
    public List<CharacterZombie> ZombieList = new List<CharacterZombie>();

    public List<CharacterCivilian> CivilList = new List<CharacterCivilian>();

    Transform cachedTransform;

    bool inBattle = false;

    /// <summary>
    /// Awake appends 0, 1, 2 and so on to each base key, so the variants are stored as, for
    /// example, RESCUE_FOUND0 or CIVILIAN1_FOLLOW_HERO_0.
    /// </summary>
    string[] KEYS = new string[] { "CIVILIAN1_IDLE", "CIVILIAN1_ASSAULT", "COUGHER1_COUGH", "RESCUE_FOUND", "RESCUE_MOVE", "CIVILIAN1_FOLLOW_HERO_", "CIVILIAN1_FOLLOWING_HERO_", "CIVILIAN1_ARRIVED_BUNKER_" };

    protected void Awake() {
		// _scripts is static, so the first manager to wake builds the table and later managers
		// reuse it.
		if (_scripts == null)
		{
			_scripts = new Dictionary<string, List<string>>();
			for(int i = 0; i < KEYS.Length; i++)
			{
				List<string> _scriptList = new List<string>();
				string script = string.Empty;

				// Probes KEY0, KEY1 and onward until I18NTexts.Get returns an empty string. The
				// first gap ends the list, so KEY0, KEY1 and KEY3 store only two lines, and a key
				// with no variants gets an empty list.
				int _try = 0;
				while(true)
				{
					script = I18NTexts.Get(KEYS[i] + _try++);
					if (script.Equals(string.Empty))
						break;

					_scriptList.Add(script);
				}

				_scripts.Add(KEYS[i], _scriptList);
			}
		}

        cachedTransform = transform;

        for (int i = 0; i < _prefabs.Length; i++) {
            if (_prefabs[i] != null) {
                // One pool of 50 per prefab, named after the prefab, which is why spawning and
                // recycling look prefabs up by name.
                ObjectPool.CreatePool(_prefabs[i], 50, _prefabs[i].name);
            }
        }
    }

    /// <summary>
    /// The player is not made by CreateCharacter, so this registers it with CollisionManager
    /// separately.
    /// </summary>
    public void Init() {
        Player.Init();
        CollisionManager.instance.InsertMoveObject(Player);
    }

    void Update()
    {
        // Deferred removal runs before the pause check, so queued characters leave even while
        // paused. The pool key comes from the character's type, using the same mapping as
        // CreateCharacter.
        while (_removeQueue.Count > 0) {
            Character character = _removeQueue.Dequeue();
            character.OnRemove();

            _instanceList.Remove(character);
            
            ObjectPool.Recycle(_prefabs[(int)character.GetCharacterType() -1].name, character.cachedGameObject);
        }


        if (GameManager.isPause) return;

        // This applies only to SCROLL_RESCUE stages. While any zombie is listed, the go prompt
        // hides and camera follow stops. inBattle makes the camera move once per encounter rather
        // than every frame, and it resets when ZombieList empties.
        if (StageManager.instance.CurrentStage != null) {
            if (StageManager.instance.CurrentStageType == StageManager.StageType.SCROLL_RESCUE) {
                if (ZombieList.Count > 0) {
                    GameManager.instance.WindowInGame.SetGoUI(false);
                    CameraFollow.instance.FollowEnable = false;

                    // The target is the world point at the screen centre, shifted 3 units right.
                    // For example, a centre at (10, 0) sends the camera to (13, 0).
                    Vector2 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height) / 2);
                    Vector3 goPos = pos;
                    goPos.x += 3f;

                    if (!inBattle) {
                        CameraFollow.instance.CameraMoveTo(goPos);
                        inBattle = true;
                    }
                } else {
                    GameManager.instance.WindowInGame.SetGoUI(true);
                    CameraFollow.instance.FollowEnable = true;
                    inBattle = false;
                }
            }
        }
    }

    /// <summary>
    /// Stopping and then starting by name restarts deadUpdate from its beginning, so repeated calls
    /// leave one copy running. The character also leaves _deadReady.
    /// </summary>
    public void EnterAMB(Character character){
        if (_deadReady.Contains(character))
            _deadReady.Remove(character);

        character.StopCoroutine("deadUpdate");
        character.StartCoroutine("deadUpdate");
    }

    public Character CreateCharacter(Character.TYPE type, Vector2 position)
    {
        // The character spawns at the origin and is then moved, so the given position is its world
        // position after it is parented to this manager.
        Character character = ObjectPool.Spawn(_prefabs[(int)type -1].name, Vector3.zero).GetComponent<Character>();
        character.cachedTransform.SetParent(transform);
        character.cachedTransform.position = position;
        character.Init();

        CollisionManager.instance.InsertMoveObject(character);

        // Any ENEMY-team character is cast to CharacterZombie, so enemy prefabs must carry that
        // component or the cast throws. Civilians are found by a type test instead, and neither
        // path adds to _instanceList.
        if (character.GetTeam() == Character.TEAM.ENEMY) {
            ZombieList.Add((CharacterZombie)character);
            ((CharacterZombie)character).setPing();
        }
        else if (character is CharacterCivilian) {
            CivilList.Add((CharacterCivilian)character);
        }
        AllCharacterList.Add(character);
        return character;
    }

    /// <summary>
    /// The coroutine runs on this manager, so the spawn never happens if this GameObject is
    /// deactivated or destroyed first. The created character is not returned.
    /// </summary>
    public void DelayedCreateCharacter(Character.TYPE type, Vector2 position, float delay) {
        StartCoroutine(DelayedCreateCharacterRoutine(type, position, delay));
    }

    IEnumerator DelayedCreateCharacterRoutine(Character.TYPE type, Vector2 position, float delay) {
        yield return new WaitForSeconds(delay);

        CreateCharacter(type, position);
    }
    public void AddCharacter(Character character)
    {
        if (!_instanceList.Contains(character))
        {
            _instanceList.Add(character);
        }
    }

    /// <summary>
    /// Collision removal happens at once, so the character stops colliding this frame; OnRemove and
    /// recycling wait for the next Update. AllCharacterList and the team lists are not changed
    /// here.
    /// </summary>
    public void RemoveCharacter(Character character)
    {
        CollisionManager.instance.RemoveObject(character);
        _removeQueue.Enqueue(character);
    }

    public void Clear()
    {
        // The count is taken once, and the lists are cleared only after the loop, so each entry is
        // visited exactly once.
        int charactersCount = AllCharacterList.Count;

        Player.OnRemove();
        // Removes and recycles right away, without the queue, so a character spawned again from
        // the pool before the next Update is not taken away with the old ones.
        for (int i = 0; i < charactersCount; i++)
        {
            CollisionManager.instance.RemoveObject(AllCharacterList[i]);
            AllCharacterList[i].OnRemove();
            _instanceList.Remove(AllCharacterList[i]);
            ObjectPool.Recycle(_prefabs[(int)AllCharacterList[i].GetCharacterType() - 1].name, AllCharacterList[i].cachedGameObject);
        }

        AllCharacterList.Clear();
        _deadReady.Clear();

        ZombieList.Clear();
        CivilList.Clear();
    }

    /// <summary>
    /// Returns a new list, empty rather than null when nothing matches.
    /// </summary>
    public List<Character> GetCharacter(Character.TYPE type)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;

        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() == type && !character.isDead())
            {
                list.Add(_instanceList[i]);
            }
        }
        return list;
    }

    public List<Character> GetCharacterInRange(Character.TYPE type, Vector2 position, float range)
    {
        // Squaring the range once lets the loop compare squared distances without square roots.
        // For example, range 3 becomes 9, and a character at offset (2, 2) has 8, so it is
        // included.
        range *= range;
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;

        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() == type && !character.isDead())
            {
                if (((Vector2)character.cachedTransform.position - position).sqrMagnitude <= range)
                {
                    list.Add(_instanceList[i]);
                }
            }

        }
        return list;
    }

    public List<Character> GetCharacterInCircularArc(Character.TYPE type, Vector2 position, float direction, float range, float angle)
    {
        range *= range;
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;

        Character character;
        Vector2 offset;
        float distanceFromDirection;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() == type && !character.isDead())
            {
                offset = (Vector2)character.cachedTransform.position - position;

                // Bearing from position to the character in degrees, minus the facing; one wrap
                // brings it into -180 to 180. For example, facing 170 and bearing -170 give -340,
                // which wraps to 20. That passes an angle of 60, since the test allows half the
                // angle, 30, on each side.
                distanceFromDirection = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg - direction;

                if (distanceFromDirection <= -180)
                {
                    distanceFromDirection += 360;
                }
                else if (distanceFromDirection >= 180)
                {
                    distanceFromDirection -= 360;
                }
                if (offset.sqrMagnitude <= range && Mathf.Abs(distanceFromDirection) <= angle * 0.5f)
                {
                    list.Add(_instanceList[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Scratch fields reused by GetCharacterInArc on each iteration.
    /// </summary>
    bool positiveX = false;
    bool positiveY = false;

    bool targetPositiveX = false;
    bool targetPositiveY = false;

    /// <summary>
    /// Checks live team members in list order and returns the first that is within range and whose
    /// offset has the same x and y signs as direction. This is a quadrant test, not an angle test.
    /// A zero component counts as not positive on both sides, so direction (1, 0) matches targets
    /// to the right and at or below position.
    /// </summary>
    public Character GetCharacterInArc(Character.TEAM type, Vector2 position, Vector2 direction, float range) {
        int count = _instanceList.Count;
        Character character = null;

        float distance = 0f;

        for (int i = 0; i < count; i++) {
            character = _instanceList[i];
            if (character.GetTeam() == type && character._state != Character.STATE.DEAD) {
                positiveX = direction.x > 0;
                positiveY = direction.y > 0;

                targetPositiveX = position.x < character.cachedTransform.position.x;
                targetPositiveY = position.y < character.cachedTransform.position.y;

                distance = Vector2.Distance(character.cachedTransform.position, position);

                if (distance <= range && positiveX == targetPositiveX && positiveY == targetPositiveY) {
                    return character;
                } else {
                    character = null;
                }
            }
        }
        return character;
    }

    /// <summary>
    /// There is no range limit. Because the test is &lt;=, a tie goes to the later entry, and an
    /// empty or all-dead list gives null.
    /// </summary>
    public Character GetCharacterNearest(List<Character> list, Vector2 position)
    {
        Character nearest = null;
        float distance = float.MaxValue;
        float temp;
        int count = list.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = list[i];

            if (character.isDead())
                continue;

            temp = ((Vector2)character.cachedTransform.position - position).sqrMagnitude;

            if (temp <= distance)
            {
                nearest = character;
                distance = temp;
            }
        }
        return nearest;
    }

    public Character GetCharacterNearest(Character.TYPE type, Vector2 position, float range)
    {
        range = range * range;

        Character nearest = null;
        // Starting the best distance at the squared range means only characters within range can
        // be chosen; the result is null if none are.
        float distance = range;

        float temp;
        int count = _instanceList.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() != type)
                continue;

            if (character.isDead())
                continue;

            temp = ((Vector2)character.cachedTransform.position - position).sqrMagnitude;

            if (temp <= distance)
            {
                nearest = character;
                distance = temp;
            }
        }
        return nearest;
    }

    /// <summary>
    /// TEAM.ALL matches every character, but dead ones are still dropped.
    /// </summary>
    public List<Character> GetCharacter(Character.TEAM team)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                if (!character.isDead())
                    list.Add(_instanceList[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// The offset is added to each character's position before measuring. For example, offset (0,
    /// 1) measures from one unit above the character.
    /// </summary>
    public List<Character> GetCharacterInRange(Character.TEAM team, Vector2 position, float range, Vector2 offset)
    {
        range *= range;
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                if (!character.isDead())
                {
                    if (((Vector2)character.cachedTransform.position + offset - position).sqrMagnitude <= range)
                    {
                        list.Add(_instanceList[i]);
                    }
                }
            }
        }
        return list;
    }

    public List<Character> GetCharacterInCircularArc(Character.TEAM team, Vector2 position, float direction, float range, float angle)
    {
        range *= range;
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;

        Character character;
        Vector2 offset;
        float distanceFromDirection;
        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                if (!character.isDead())
                {
                    offset = (Vector2)character.cachedTransform.position - position;
                    // The bearing is wrapped into -180 to 180, as in the TYPE overload.
                    distanceFromDirection = Mathf.DeltaAngle(direction, Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg);

                    if (offset.sqrMagnitude <= range && Mathf.Abs(distanceFromDirection) <= angle * 0.5f)
                    {
                        list.Add(_instanceList[i]);
                    }
                }
            }
        }
        return list;
    }

    public Character GetCharacterNearest(Character.TEAM team, Vector2 position, float range)
    {
        range *= range;
        Character nearest = null;
        float distance = range;
        float temp;
        int count = _instanceList.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                if (!character.isDead())
                {
                    temp = ((Vector2)character.cachedTransform.position - position).sqrMagnitude;

                    if (temp <= distance)
                    {
                        nearest = character;
                        distance = temp;
                    }
                }
            }
        }
        return nearest;
    }

    /// <summary>
    /// The 2D position converts to a Vector3 with z 0, so the bounds must span z = 0 to contain
    /// anything.
    /// </summary>
    public List<Character> GetCharacterInBounds(Character.TEAM team, Bounds bounds)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                Vector2 localPosition = (Vector2)character.cachedTransform.position;
                if (!character.isDead() && bounds.Contains(localPosition))
                {
                    list.Add(_instanceList[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// The rectangle is centred on position. For example, position (0, 0), width 4 and height 2
    /// give x from -2 to 2 and y from -1 to 1. Only the x and y of each character are tested.
    /// </summary>
    public List<Character> GetCharacterInRect(Character.TYPE type, Vector2 position, float width, float height)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Rect rect = new Rect(position.x - width * 0.5f, position.y - height * 0.5f, width, height);
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() == type && !character.isDead())
            {
                if (rect.Contains(character.cachedTransform.position))
                {
                    list.Add(_instanceList[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Stops once maxCount matches are found, so which characters come back depends on list order.
    /// A maxCount of 0 or less still returns the first match, because the check follows the add.
    /// </summary>
    public List<Character> GetCharacterInRect(Character.TYPE type, Vector2 position, float width, float height, int maxCount)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Rect rect = new Rect(position.x - width * 0.5f, position.y - height * 0.5f, width, height);
        Character character;


        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetCharacterType() == type && !character.isDead())
            {
                if (rect.Contains(character.cachedTransform.position))
                {
                    list.Add(_instanceList[i]);

                    if (list.Count >= maxCount)
                    {
                        return list;
                    }
                }
            }
        }
        return list;
    }

    public List<Character> GetCharacterInRect(Character.TEAM team, Vector2 position, float width, float height)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Rect rect = new Rect(position.x - width * 0.5f, position.y - height * 0.5f, width, height);
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if ((character.GetTeam() == team || team == Character.TEAM.ALL) && !character.isDead())
            {
                if (rect.Contains(character.cachedTransform.position))
                {
                    list.Add(_instanceList[i]);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Uses the same early stop as the TYPE overload, with TEAM.ALL matching every team.
    /// </summary>
    public List<Character> GetCharacterInRect(Character.TEAM team, Vector2 position, float width, float height, int maxCount)
    {
        List<Character> list = new List<Character>();
        int count = _instanceList.Count;
        Rect rect = new Rect(position.x - width * 0.5f, position.y - height * 0.5f, width, height);
        Character character;

        for (int i = 0; i < count; i++)
        {
            character = _instanceList[i];
            if (character.GetTeam() == team || team == Character.TEAM.ALL)
            {
                if (!character.isDead())
                {
                    if (rect.Contains(character.cachedTransform.position))
                    {
                        list.Add(_instanceList[i]);

                        if (list.Count >= maxCount)
                        {
                            return list;
                        }
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Maps each base key to its numbered variants as I18NTexts.Get returned them when Awake ran.
    /// GetScript uses only the count of each list.
    /// </summary>
    static Dictionary<string, List<string>> _scripts = null;
    /// <summary>
    /// The key must be one of KEYS and Awake must have run, or the lookup throws. The text is
    /// fetched again in the language chosen by Selected_Theme: 1 (also the default) gives Korean, 2
    /// Italian, anything else English. With three variants the suffix is a random 0, 1 or 2; with
    /// none, Random.Range(0, 0) gives 0.
    /// </summary>
    static public string GetScript(string key)
    {
        I18NLanguage language = I18NLanguage.None;
        switch (NSPlayerPrefs.GetInt("Selected_Theme", 1))
        {
            case 1:
                language = I18NLanguage.Korean;
                break;
            case 2:
                language = I18NLanguage.Italian;
                break;
            default:
                language = I18NLanguage.English;
                break;
        }
        return I18NTexts.GetSelectLanguage(key + Random.Range(0, _scripts[key].Count), language);
    }
}
