/// <summary>
/// Base for enemy attributes that guards activation with the activated flag. Activate stores the
/// enemy, runs the subclass _Activate, hooks the enemy's death and the exit-gameplay event, then
/// marks the attribute active. Both deactivation paths run _DeActivate only while it is active, so
/// repeated calls return early. SemiActivate and SemiDeActivate rerun the subclass hooks without
/// touching the flag or the subscriptions.
/// </summary>
public abstract class NewEnemyAttribute : EnemyAttribute
{
    protected EnemyInstance _enemyInstance;

    public override void Activate( EnemyInstance enemyInstance )
    {
		if (activated) {
			return;
		}
        _enemyInstance = enemyInstance;
        _Activate();
        // With no enemy, only the exit-gameplay event can deactivate it.
        if ( _enemyInstance != null ) {
            //如果属性的激活时依靠着怪物的生死状态的话但是怪物消失而属性未消失
            //会带来bug
            _enemyInstance.dieEvent += DeActivateWhenDie;
        }
        SkillInstance.exitGameplayEvent += DeActivate ;
		activated = true;
    }

    public void DeActivateWhenDie( EnemyInstance enemyInstance ){
		//出现这个原因是鸡蛋会连续死两次，第二次会导致属性死亡
		//其实已经属性失效，不知道这样写级不级联
		if (!activated) {
			return;
		}
		// An evolving enemy without hvExtra keeps its attribute through death.
		if( _enemyInstance.mData.haveEvolution && !_enemyInstance.mData.hvExtra)
		{
			return;
		}
		_DeActivate();
		activated = false;
	}

	public void SetEnemyInstance(EnemyInstance enemyInstance){
		_enemyInstance = enemyInstance;
    }

	/// <summary>
	/// skipEnd is left unchanged.
	/// </summary>
	public override void DeActivate( ref bool skipEnd ){
        DeActivate();
    }

	public void DeActivate(){
		if (!activated) {
			return;
		}
        _DeActivate();
		activated = false;
    }

	public void SemiActivate(EnemyInstance enemyInstance){
		if (activated) {
			_SemiActivate();
		} else {
			Activate(enemyInstance);
		}
	}

	public void SemiDeActivate(){
		if (activated) {
			_SemiDeActivate();
		}
    }

    public virtual void _SemiActivate()
    {
        _Activate();
    }

    public virtual void _SemiDeActivate()
    {
        _DeActivate();
    }

    protected abstract void _Activate();
    protected abstract void _DeActivate();

}
