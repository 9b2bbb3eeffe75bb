/*
 * Every frame, writes the target image's fill amount into this object's Text as a whole-number
 * percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FillValueNumber : MonoBehaviour
{
    public Image TargetImage;
    private void Update() {
        float value=TargetImage.fillAmount*100;
        gameObject.GetComponent<Text>().text=value.ToString("F0");
    }
}
