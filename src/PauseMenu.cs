/*
 * Toggles a pause state each time Tab is released. Pausing shows the menu, disables the player's
 * movement, camera and input components, frees the cursor and freezes time, and resuming undoes
 * each step.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject _pauseMenu;
    [SerializeField] private PlayerController _playerController;
    [SerializeField] private PlayerCameraController _cameraController;
    [SerializeField] private PlayerInputManager _playerInputManager;
    /// <summary>
    /// Picks which branch Pause takes next; it starts false, so the first call pauses.
    /// </summary>
    private bool isPaused;

    // Update is called once per frame
    void Update()
    {
        //PauseControl
        if (Keyboard.current.tabKey.wasReleasedThisFrame)
        {
            // Update runs regardless of Time.timeScale, so this check still sees Tab while paused
            // and can resume.
            Pause();
        }
    }

    public void Pause()
    {
        if (isPaused)
        {
            Time.timeScale = 1;
            _pauseMenu.SetActive(false);
            _playerController.enabled = true;
            _cameraController.enabled = true;
            _playerInputManager.enabled = true;
            isPaused = false;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            
        }
        else
        {
            _pauseMenu.SetActive(true);
            _playerController.enabled = false;
            _cameraController.enabled = false;
            _playerInputManager.enabled = false;
            isPaused = true;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Time.timeScale = 0;
            
            
        }
    }
}
