/*
 * Keeps a vehicle's total health as the sum of per-part health entries, each fed by a
 * CarComponentDamage added to a part object. Init saves the serialized MaxValue as the per-part
 * base, builds the part list and only then marks the module ready; until then, or while Enabled is
 * false, health changes are ignored. A module-wide change is split evenly over the parts still
 * present. Each part update adjusts the total, reports the part's percentage to the Init callback,
 * and raises the change or death events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Car2DHealthModuleBase : IHealthModule
{
    [SerializeField]
    [HideInInspector]
    public bool Enabled;
	public float MaxValue;
	public float Value;
    public List<ElementInfo> ElementHealth = new List<ElementInfo>();
	private Action<byte,float> action;
    public delegate void OnDieDelegate();
    public delegate void OnHealthChangeDelegate();
    public event OnDieDelegate OnDieEvent;
    public event OnHealthChangeDelegate OnHealthChangeEvent;
    /// <summary>
    /// Per-part maximum taken from MaxValue at Init, since AddDamageComponent then overwrites
    /// MaxValue with the sum over parts.
    /// </summary>
    private float BaseValue;
    private bool Inited = false;
    [Serializable]
    public class ElementInfo
    {
        public float Value;
        public float MaxValue;
    }
    public virtual void Init(Action<byte, float> _action = null, List<GameObject> _dmgcomponents = null, int _healthactivelev = 1)
    {
        // Must run before AddDamageComponent, which resets MaxValue to 0.
        BaseValue = MaxValue;
        action = _action;
        AddDamageComponent(_dmgcomponents, _healthactivelev);
        Inited = true;
    }

    /// <summary>
    /// Gives every part still present the same maximum and full health, so three parts at 50 give a
    /// total of 150.
    /// </summary>
    public void UpdateModuleValue(float hpsetings)
    {
        float total = 0;
        for (byte i = 0; i < ElementHealth.Count; i++)
        {
            if (ElementHealth[i] == null) continue;
            ElementHealth[i].MaxValue = hpsetings;
            ElementHealth[i].Value = hpsetings;
            total += ElementHealth[i].Value;
        }
        MaxValue = total;
        Value = total;
    }

    public virtual void OnHealthChange()
    {
        if (!Inited) return;
        // Death fires only if a listener is subscribed; Value is then pinned to 0 and Inited
        // cleared, so later changes are ignored.
        if (Value < 0.05f && OnDieEvent != null)
        {
            OnDieEvent();
            Value = 0;
            Inited = false;
        }
        if (OnHealthChangeEvent != null) OnHealthChangeEvent();
    }

    public void AddDamageComponent(List<GameObject> _dmgcomponents = null, int _healthactivelev = 1)
    {
        ElementHealth.Clear();
        MaxValue = 0;
        Value = 0;
        foreach (GameObject part in _dmgcomponents ?? new List<GameObject>())
        {
            if (part.name == "Hull")
            {
                // The hull gets index 255, which the indexed ChangeHealth treats as module-wide,
                // once; the scan goes on to the remaining objects.
                if (part.GetComponent<CarComponentDamage>() == null)
                {
                    part.AddComponent<CarComponentDamage>().Init(255);
                    part.GetComponent<CarComponentDamage>().ElementDamageEvent += this.ChangeHealth;
                }
                continue;
            }
            else
            {
                for (byte i = 0; i <= _healthactivelev; i++)
                {
                    // The object name's last character must equal a level digit up to
                    // _healthactivelev, so "Door1" matches i = 1; the part's index is the position
                    // of its new entry, whatever the order of the digits.
                    if (part.name.Substring(part.name.Length - 1) == i.ToString() && part.GetComponent<CarComponentDamage>() == null)
                    {
                        if (part.GetComponent<Collider2D>() != null)
                        {
                            part.AddComponent<CarComponentDamage>().Init((byte)ElementHealth.Count);
                            part.GetComponent<Collider2D>().enabled = true;
                            part.GetComponent<CarComponentDamage>().ElementDamageEvent += this.ChangeHealth;
                        }
                        ElementHealth.Add(new ElementInfo());
                        ElementHealth[ElementHealth.Count - 1].MaxValue = BaseValue;
                        ElementHealth[ElementHealth.Count - 1].Value = BaseValue;
                        MaxValue += BaseValue;
                        Value += BaseValue;
                    } 
                }
            }
        }
    }
    public void IncreaseHealth(float addhealth)
    {
        // Takes a percentage of the total maximum: with MaxValue 200, addhealth 10 adds 20, shared
        // over the parts.
        ChangeHealth((MaxValue / 100) * addhealth);
    }
	public float ChangeHealth(float dmg)
	{
        if (!Inited || !Enabled) return Value;
        byte count = 0;
        for (byte i = 0; i < ElementHealth.Count; i++)
        {
            if (ElementHealth[i] != null)
            {
                count++;
            }
        }
        // For example, -30 over three remaining parts gives -10 each.
        float dmgElement = dmg / count;
        for (byte i = 0; i < ElementHealth.Count; i++)
        {
            if (ElementHealth[i] != null)
            {
                ChangeHealth(i, dmgElement);
            }
            
        }
        return Value;
	}
    public void ChangeHealth(byte index, float dmg)
    {
        if (!Inited || !Enabled) return;
        // Indices of 250 and up, such as the hull's 255, go to the even split.
        if (index >= 250)
        {
            ChangeHealth(dmg);
            return;
        }
        if (ElementHealth[index] == null) return;
        // Applied directly only if the part stays above 0 and at or below its maximum.
        if (ElementHealth[index].Value + dmg <= ElementHealth[index].MaxValue && ElementHealth[index].Value + dmg > 0)
        {
            ElementHealth[index].Value += dmg;
            Value += dmg;
        }
        else 
        {
            if (dmg > 0)
            {
                // Overheal clamps the part to its maximum; a part at 90 of 100 healed by 20 raises
                // the total by only 10.
                Value = Value - ElementHealth[index].Value + ElementHealth[index].MaxValue;
                ElementHealth[index].Value = ElementHealth[index].MaxValue;
            }
            else if (dmg < 0)
            {
                // Lethal damage removes only the part's remaining health from the total, reports
                // 0%, then nulls the entry so it no longer takes shared changes.
                Value = Value - ElementHealth[index].Value;
                ElementHealth[index].Value = 0;
                CheckElementHealth(index);
                DestroyElement(index);
                OnHealthChange();
                return;
            }
        }
        CheckElementHealth(index);
        OnHealthChange();
   }
    public void CheckElementHealth(byte index)
    {
        // The callback gets a percentage, so 25 of 100 reports 25.
        float health = ElementHealth[index].Value / ElementHealth[index].MaxValue * 100;
        if (action != null) action(index, health);
     }

    public void DestroyElement(byte index)
    {
        ElementHealth[index] = null;
    }
    public void ExplosionActivator()
    {
        // Raises death without changing Value or Inited.
        if (OnDieEvent != null) OnDieEvent();
    }
}
