/*
 * Tracks a boss part's health, scales its starting value by play mode and difficulty, and plays
 * feedback on hits and at death. Awake computes the health once and caches the inner bar
 * transform. DecreaHealth then lowers health, rescales the bar and flashes the sprites through two
 * chained coroutines. When health reaches zero and a listener is registered, it hides the bar,
 * spawns explosion, loot and gold, tells the listener to stop firing, and tweens the boss out and
 * back before calling the listener's OnDestroyWeapon.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
namespace Boss4.Manager {
  public class Boss5_HealthManager : HealthManager {
    protected YieldInstruction EndOfFrame = new WaitForEndOfFrame();
    /// <summary>
    /// Hit flash runs from OutColor to InColor over transitionInDuration, then back over
    /// transitionOutDuration.
    /// </summary>
    private Color InColor = new Color(1.0f, 0.75f, 0f, 1.0f);
    private Color OutColor = new Color(0.50f, 0.50f, 0.50f, 1.0f);
    private float transitionInDuration = 0.02f;
    private float transitionOutDuration = 0.18f;
    /// <summary>
    /// True while no flash is running, so a new hit can start one.
    /// </summary>
    private bool transitionColorDone = true;
    public float ratioHealth = 1f;
    public IBoss4 WeaponListesner;
    public SpriteRenderer[] _renderer;
    public int BaseHealth;
    [HideInInspector] public float StartHealth;
    private Transform healthBar_tranform;
    [HideInInspector] public bool isHurt;
    public bool bSpawnHealth;
    public GameObject _burnEffect;
    public Transform mainBossTransform;
    private float DefaultAngle;
    private void Awake() {
      // Awake needs healthbar's first grandchild to exist; that child is the bar scaled in x.
      healthBar_tranform = healthbar.GetChild(0).GetChild(0);
      // StartHealth keeps the scaled maximum so the bar ratio in DecreaHealth is measured against
      // it.
      BaseHealth = CalculateHealth(BaseHealth);
      health = BaseHealth;
      StartHealth = BaseHealth;
    }
    private int CalculateHealth(int _health) {
      if (StaticVariable.playmode == PlayMode.ENDLESS) {
        // Endless mode ignores the given value. With ratioHealth 1 and 10 s since the level
        // started: 18000 * (1 + 0.03 * 10) = 23400.
        _health = Mathf.RoundToInt(18000);
        _health = Mathf.RoundToInt(_health * (1.0f + 0.03f * (Time.time - LevelManager.instance.timestartLevel)) * ratioHealth);
        return _health;
      }
      if (StaticVariable.playmode == PlayMode.ARENA) {
        _health = _health * 3;
        return _health;
      }
      // If adjustHealthGun returns 1000, difficulty 1 gives 1500 and difficulty 2 gives 2500. Any
      // other difficulty leaves it at 1000.
      _health = BossUtil.adjustHealthGun(_health, StaticVariable.Selected_Level, StaticVariable.Choose_difficultly);
      switch (StaticVariable.Choose_difficultly) {
      case 1:
        _health = (int)(_health * 1.5f);
        break;

      case 2:
        _health = (int)(_health * 2.5f);
        break;
      }
      return _health;
    }
    private void Start() {
      healthBar_tranform.localScale = Vector3.one;
    }
    public override void DecreaHealth(int bullet_damage) {
      // Damage counts only while isHurt is true. It is cleared at death, so later hits change
      // nothing.
      if (!isHurt) return;
      health -= bullet_damage;
      if (!healthbar.gameObject.activeSelf) healthbar.gameObject.SetActive(true);
      // Bar width is remaining over maximum, for example 600 / 1000 gives 0.6.
      healthBar_tranform.localScale = new Vector3(health / (float)StartHealth, 1f, 1f);
      TakeDamageEffect();
      if (health <= 0) {
        isHurt = false;
        // Death effects and the OnStopFire call run only if a listener was registered.
        if (WeaponListesner != null) {
          healthbar.gameObject.SetActive(false);
          DestroyEffect();
          WeaponListesner.OnStopFire();
        }
      }
    }
    private void TakeDamageEffect() {
      // A hit during a running flash does not restart it. StopAllCoroutines halts every coroutine
      // on this component.
      if (transitionColorDone) {
        StopAllCoroutines();
        StartCoroutine(transition_InColor());
      }
    }
    private void DestroyEffect() {
      CameraShake.instance.Shake(0.6f, 0.6f, 0.2f);
      if (_burnEffect != null) _burnEffect.SetActive(true);
      GeneralData.instance.SpawnExplosion("Explosion_Medium", transform.position);
      RotateEffectExplosion();
      // Without the health drop there is a 10 in 100 chance of a random item.
      if (bSpawnHealth) GeneralData.instance.SpawnItems(transform.position, ItemManager.ItemType.health);else if (Random.Range(0, 100) < 10) {
        SpawnRandomItem();
      }
      // Gold spawns only for difficulties 0, 1 and 2. Difficulty 2 adds a third batch.
      switch (StaticVariable.Choose_difficultly) {
      case 0:
        GeneralData.instance.SpawnGolds(transform.position, 0, 6, 10);
        GeneralData.instance.SpawnGolds(transform.position, 1, 3, 6);
        break;

      case 1:
        GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
        GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
        break;

      case 2:
        GeneralData.instance.SpawnGolds(transform.position, 0, 8, 15);
        GeneralData.instance.SpawnGolds(transform.position, 1, 5, 9);
        GeneralData.instance.SpawnGolds(transform.position, 2, 4, 8);
        break;
      }
    }
    private void SpawnRandomItem() {
      // Integer Random.Range excludes its maximum, so cases 1 to 5 are each picked one time in
      // five. Items land within 1 unit of the boss in x and y.
      switch (Random.Range(1, 6)) {
      case 1:
        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[9], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
        break;

      case 2:
        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.MainShipPossible[Random.Range(0, GeneralData.instance.MainShipPossible.Count)]], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
        break;

      case 3:
        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[GeneralData.instance.TinyShipPossible[Random.Range(0, GeneralData.instance.TinyShipPossible.Count)]], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
        break;

      case 4:
        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[8], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
        break;

      case 5:
        SimplePool.Spawn(GeneralData.instance.ListItemPrefabs[11], new Vector3(transform.position.x + Random.Range(-1f, 1f), transform.position.y + Random.Range(-1f, 1f), 0), Quaternion.identity);
        break;
      }
    }
    private IEnumerator transition_InColor() {
      // Clears the flag, and yielding the bool makes Unity wait one frame before the fade starts.
      yield return transitionColorDone = false;
      float t = 0f;
      while (t < 1f) {
        // t grows by deltaTime / duration, so 0.02 s at 60 fps finishes in about two frames.
        t += Time.deltaTime * (1 / transitionInDuration);
        for (int i = 0; i < _renderer.Length; i++) {
          _renderer[i].color = Color.Lerp(OutColor, InColor, t);
        }
        yield return EndOfFrame;
      }
      // Runs the fade-out as a nested coroutine. Only its end sets transitionColorDone back to
      // true.
      yield return transition_OutColor();
    }
    private IEnumerator transition_OutColor() {
      float t = 0f;
      while (t < 1f) {
        t += Time.deltaTime * (1 / transitionOutDuration);
        for (int i = 0; i < _renderer.Length; i++) {
          _renderer[i].color = Color.Lerp(InColor, OutColor, t);
        }
        yield return EndOfFrame;
      }
      yield return transitionColorDone = true;
    }
    public void registerListener(IBoss4 listener) {
      WeaponListesner = listener;
    }
    public void RotateEffectExplosion() {
      float DistanceEffect = 1f;
      float RotateAngle = 7f;
      // The tilt is saved before the tween so RotateEffectBack can restore it.
      DefaultAngle = mainBossTransform.eulerAngles.z;
      // Kills running tweens on the boss so the new move and rotation don't fight them.
      DG.Tweening.DOTween.Kill(mainBossTransform);
      // A boss left of x = 0 moves 1 unit right and turns -7 degrees. Otherwise it moves 1 unit
      // left and turns +7. Either way it moves toward x = 0.
      if (mainBossTransform.position.x < 0) {
        mainBossTransform.DORotate(new Vector3(0f, 0f, mainBossTransform.eulerAngles.z - RotateAngle), 0.7f).SetEase(DG.Tweening.Ease.OutSine);
        // The return target is taken when the move ends, minus the same offset. This brings the
        // boss back to where it started.
        mainBossTransform.DOMove(mainBossTransform.position + new Vector3(DistanceEffect, 0f, 0f), 0.7f).SetEase(DG.Tweening.Ease.OutSine).OnComplete(() => RotateEffectBack(mainBossTransform.position - new Vector3(DistanceEffect, 0f, 0f)));
      } else {
        mainBossTransform.DORotate(new Vector3(0f, 0f, mainBossTransform.eulerAngles.z + RotateAngle), 0.7f).SetEase(DG.Tweening.Ease.OutSine);
        mainBossTransform.DOMove(mainBossTransform.position + new Vector3(-DistanceEffect, 0f, 0f), 0.7f).SetEase(DG.Tweening.Ease.OutSine).OnComplete(() => RotateEffectBack(mainBossTransform.position - new Vector3(-DistanceEffect, 0f, 0f)));
      }
    }
    private void RotateEffectBack(Vector3 backPos) {
      DG.Tweening.DOTween.Kill(mainBossTransform);
      mainBossTransform.DORotate(new Vector3(0f, 0f, DefaultAngle), 0.7f).SetEase(DG.Tweening.Ease.OutSine);
      // OnDestroyWeapon is called only after the 1 s return move. DestroyEffect runs only when a
      // listener is registered, so WeaponListesner is set here.
      mainBossTransform.DOMove(backPos, 1f).SetEase(DG.Tweening.Ease.InOutSine).OnComplete(() => WeaponListesner.OnDestroyWeapon());
    }
  }
}
