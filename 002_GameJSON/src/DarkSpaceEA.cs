/*
 * Enemy attribute that greys out the puzzle board while it is active. It puts the grey shader on
 * the three puzzle materials and the two fake gem renderers, and on deactivation puts
 * monsterDieShader back. The static mHaveDarkSpaceEA flag is set or cleared with this instance,
 * and isDark is saved so that Load can bring back either state.
 */
using UnityEngine;


public class DarkSpaceEA : NewEnemyAttribute {
    public static ManagedBool mHaveDarkSpaceEA = new ManagedBool(false);
    bool isDark;

    protected override void _Activate() {
        // During a restore the shader change is left to Load, which applies it from the saved
        // flag.
        if(!RestoreGameplay.isRestoring) {
            ChangeShader();
            mHaveDarkSpaceEA.SetTrue(this);
        }
    }

    protected override void _DeActivate() {
        MaterialLib.puzzleMat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha35Mat.shader = ShaderLib.monsterDieShader;
        MaterialLib.puzzleAlpha20Mat.shader = ShaderLib.monsterDieShader;
        Puzzle.gemAnimationFake1.myR.material.shader = ShaderLib.monsterDieShader;
        Puzzle.fakeCurrentGem.myR.material.shader = ShaderLib.monsterDieShader;

        mHaveDarkSpaceEA.SetFalse(this);
        isDark = false;
    }

    public void ChangeShader() {
        MaterialLib.puzzleMat.shader = ShaderLib.instance.greyShader;
        MaterialLib.puzzleAlpha35Mat.shader = ShaderLib.instance.greyShader;
        MaterialLib.puzzleAlpha20Mat.shader = ShaderLib.instance.greyShader;
        Puzzle.gemAnimationFake1.myR.material.shader = ShaderLib.instance.greyShader;
        Puzzle.fakeCurrentGem.myR.material.shader = ShaderLib.instance.greyShader;

        isDark = true;
    }

    //SaveLoad————————————————————————————————————————————————
    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 1;//size
        saveArray[saveArrayCounter++] = isDark ? 1 : 0;
    }

    public override void Load(int[] saveArray) {
        // Index 0 holds the flag, so the data passed in here starts after the size header that
        // Save writes.
        isDark = saveArray[0] == 1;
        if(isDark) {
            ChangeShader();
            mHaveDarkSpaceEA.SetTrue(this);
        } else {
            _DeActivate();
        }
    }
}
