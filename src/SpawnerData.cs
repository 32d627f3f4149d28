using System;

[Serializable]
public class SpawnerData
{
    /// <summary>
    /// 일반 좀비
    /// </summary>
    public int NormalZombie;

    /// <summary>
    /// 덩치 큰 좀비
    /// </summary>
    public int GiantZombie;

    /// <summary>
    /// 원거리 좀비
    /// </summary>
    public int RangeZombie;

    /// <summary>
    /// 보스 좀비
    /// </summary>
    public int BossZombie;

    /// <summary>
    /// 빠른 좀비
    /// </summary>
    public int FastZombie;

    /// <summary>
    /// true = 스폰 시작
    /// </summary>
    public bool SpawnStart;
}
