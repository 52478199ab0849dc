/// <summary>
/// Attack kinds with explicit values 0 to 3, one per name.
/// </summary>
public enum EnemyAttackType
{
    MutantMelee = 0,
    BugMelee = 1,
    BugShot = 2,
    HumanoidShot = 3
}
