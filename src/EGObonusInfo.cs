/// <summary>
/// Stat increases granted by worn gear. The + operator adds two sets field by field into a new
/// instance and leaves both operands unchanged, so totals build as sum = sum + next. A null operand
/// throws.
/// </summary>
public class EGObonusInfo //EGO 장비를 착용했을때 캐릭터의 능력치가 증가될 요소를 저장하는 클래스
{
    public int hp;              //hp 증가
    public int mental;          //정신력 증가
    public int cubeSpeed;       //감염체 포획속도 증가
    public int workProb;        //업무 확률 증가
    public int movement;        //가속
    public int attackSpeed;     //공격 속도 증가
    public int damage;          //공격력 증가

    public static EGObonusInfo operator +(EGObonusInfo a, EGObonusInfo b)
    {
        EGObonusInfo c = new EGObonusInfo();
        c.hp = a.hp + b.hp;
        c.mental = a.mental + b.mental;
        c.cubeSpeed = a.cubeSpeed + b.cubeSpeed;
        c.workProb = a.workProb + b.workProb;
        c.movement = a.movement + b.movement;
        c.attackSpeed = a.attackSpeed + b.attackSpeed;
        c.damage = a.damage + b.damage;
        return c;
    }
}
