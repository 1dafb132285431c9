/// <summary>
/// Makes the elements of the first and last level monsters each also act as the other at strength
/// 1, through two SO_Element1AlsoActAsElement2 outcomes in opposite directions; DeActivate is
/// empty, so nothing is undone here.
/// </summary>
public class leadersElement100 : PartySkill
{
    public leadersElement100()
    {
    }
    protected override void _Activate()
    {
        new SO_Element1AlsoActAsElement2(Labyrinth.LevelPlayerMonster[0].mData.mElement,
            Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count-1].mData.mElement,
            1f).Activate(null, null);
        new SO_Element1AlsoActAsElement2(Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count-1].mData.mElement,
            Labyrinth.LevelPlayerMonster[0].mData.mElement,
            1f).Activate(null, null);
    }
    public override void DeActivate()
    {
    }
}
