using UnityEngine;



public class SettingsParam : MonoBehaviour
{
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Polls HowTo.spotterShow every frame rather than reacting to a change.
        if (HowTo.spotterShow) // Si actif
        {
           
        }
        
    }
}
