/*
 * Awake replaces the serialized particles reference with an active clone placed under the
 * template's parent. Each frame the clone follows this object's position, z and scale, converted
 * into the UI canvas's local space.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExtraStar : MonoBehaviour
{
    [SerializeField] GameObject particles;
    
    void Awake()
    {
        particles = Instantiate(particles, particles.transform.parent);
        particles.SetActive(true);
    }

    private void Update()
    {
        particles.GetComponent<RectTransform>().anchoredPosition = GameManager.Instance.uiCanvas.transform.InverseTransformPoint(transform.position);
        particles.GetComponent<RectTransform>().SetLocalZ(transform.position.z);
        particles.GetComponent<RectTransform>().localScale = transform.localScale;
    }

}
