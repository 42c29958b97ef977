/*
 * Acts on its own game object according to the chosen behaviour, either in Awake when on_awake is
 * set or whenever checkDelete is called. Every case consults checkSettings, which returns the
 * serialized trigger_not_cheat flag. In DESTROY and INACTIVE a true flag destroys or deactivates
 * the object, and a false flag leaves it alone.
 */
using static GaldeRex.Mono.CompileSettingsCheck;
using GaldeRex.PropertyDrawers;
using UnityEngine;

public class CheatCompileSettingCheck : MonoBehaviour
{
    [SerializeField] private CompileSettingsBehaviour behaviour;

    [SerializeField][ConditionalField("behaviour", false, CompileSettingsBehaviour.CREATE)] 
    private GameObject prefab;
    [SerializeField] private bool on_awake = true;
    [SerializeField] private bool trigger_not_cheat = true;

    private void Awake()
    {
        if (on_awake)
            checkDelete();
    }

    public void checkDelete()
    {
        switch (behaviour)
        {
            case CompileSettingsBehaviour.DESTROY:
                if (!checkSettings())
                    break;

                Destroy(gameObject);
                break;
            case CompileSettingsBehaviour.INACTIVE:
                if (!checkSettings())
                    break;

                gameObject.SetActive(false);
                break;
            case CompileSettingsBehaviour.CREATE:
                // CREATE reverses the others: a true flag removes this object, and only a false
                // one instantiates the prefab as a child of this transform.
                if (checkSettings())
                {
                    Destroy(gameObject);
                    break;
                }

                Instantiate(prefab, transform);

                break;
        }
    }

    public bool checkSettings()
    {
        return trigger_not_cheat;
    }
}
