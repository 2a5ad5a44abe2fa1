/*
 * Plays a logo intro as a chain of tweens. Start begins with MoveGay, and each step plays a sound
 * and, through setOnComplete, starts the next: MoveAsters, MoveMMM, MoveLine, MovePyramid and then
 * MoveLight. The last flash tween loads the "Menu" scene, so that scene must be in the build
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
public class LogoAnim : MonoBehaviour
{
    [Header("Objects")]
    [SerializeField] private GameObject _pyramid;
    [SerializeField] private GameObject _light;
    [SerializeField] private GameObject _MMM;
    [SerializeField] private GameObject _gay;
    [SerializeField] private GameObject _asters;
    [SerializeField] private GameObject _line;

    [Header("Images")]
    [SerializeField] private Image PyramidImage;
    [SerializeField] private Image _lightImage;

    [Header("Rect Transforms")]
    [SerializeField] private RectTransform _pyramidRectTransform;
    [SerializeField] private RectTransform _lightRectTransform;
    [SerializeField] private RectTransform _MMMRectTransform;
    [SerializeField] private RectTransform _gayRectTransform;
    [SerializeField] private RectTransform _astersRectTransform;
    [SerializeField] private RectTransform _lineRectTransform;

    [Header("Audio")]
    [SerializeField] private AudioSource _1;
    [SerializeField] private AudioSource _2;
    [SerializeField] private AudioSource _3;
    [SerializeField] private AudioSource _4;
    [SerializeField] private AudioSource _5;
    [SerializeField] private AudioSource _lightsound;

    private void Start()
    {
        MoveGay();
    }
    private void MovePyramid()
    {
        // Color is a struct, so it is copied, changed and assigned back. Forcing alpha to zero
        // first makes the fade run from invisible to fully opaque over one second.
        Color pyramidColor = PyramidImage.color;
        pyramidColor.a = 0;
        PyramidImage.color = pyramidColor;
        LeanTween.alpha(PyramidImage.rectTransform, 1.0f, 1.0f).setEase(LeanTweenType.easeInQuad).setOnComplete(MoveLight);
    }
    private void MoveLine()
    {
        Vector2 TargetPosition = new Vector2(11.2f, -424.5f);
        _3.Play();
        LeanTween.move(_lineRectTransform, TargetPosition, 0.5f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(MovePyramid);
    }
    private void MoveMMM()
    {
        Vector2 TargetPosition = new Vector2(5.272041f, -275.5012f);
        _4.Play();
        LeanTween.move(_MMMRectTransform, TargetPosition, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(MoveLine);

    }
    private void MoveGay()
    {
        _1.Play();
        Vector2 TargetPosition = new Vector2(-513.105f, -272.8665f);
        LeanTween.move(_gayRectTransform, TargetPosition, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(MoveAsters);
    }
    private void MoveAsters()
    {
        Vector2 TargetPosition = new Vector2(557.2415f, -279.1238f);
        _2.Play();
        LeanTween.move(_astersRectTransform, TargetPosition, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(MoveMMM);
    }

    private void MoveLight()
    {
        // The five alpha tweens are all scheduled now and differ only in their delays. They begin
        // at 0.2, 0.25, 0.4, 0.45 and 0.7 seconds, producing a flicker that ends fully opaque at
        // about 1.0 seconds.
        SetAlpha(0);
        _lightsound.Play();
        LeanTween.alpha(_lightImage.rectTransform, 0.3f, 0.09f).setDelay(0.2f);
        LeanTween.alpha(_lightImage.rectTransform, 0.0f, 0.07f).setDelay(0.25f);
        LeanTween.alpha(_lightImage.rectTransform, 0.6f, 0.05f).setDelay(0.4f);
        LeanTween.alpha(_lightImage.rectTransform, 0.1f, 0.1f).setDelay(0.45f);
        LeanTween.alpha(_lightImage.rectTransform, 1.0f, 0.3f).setDelay(0.7f).setOnComplete(() => { SceneManager.LoadScene("Menu"); });
    }
    /// <summary>
    /// Uses the same copy-modify-assign pattern as MovePyramid, because Image.color cannot be
    /// edited in place.
    /// </summary>
    private void SetAlpha(float a)
    {
        Color flashColor = _lightImage.color;
        flashColor.a = a;
        _lightImage.color = flashColor;
    }
}
