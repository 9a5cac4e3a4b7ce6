/*
 * Turns the bool in Data into a switch state: true shows Text2 and BG2 with Thumb at x 40, and
 * false shows Text1 with Thumb at x -40.
 */
using UnityEngine;

public class Option_MB : MonoBehaviour
{
    public GameObject BG1;
    public GameObject BG2;
    public GameObject Thumb;
    public GameObject Text1;
    public GameObject Text2;

    void OnDataChange()
    {
        bool data = this.GetProp<bool>("Data");
        Text1.SetActive(!data);
        Text2.SetActive(data);
        Thumb.transform.localPosition = data ? new Vector3(40, 0, -1) : new Vector3(-40, 0, -1);
        BG2.SetActive(data);
    }
}
