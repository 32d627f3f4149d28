/*
 * Base for skills whose effect runs as a coroutine for a caster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Skill {
    public abstract IEnumerator Action(Character caster);
}
