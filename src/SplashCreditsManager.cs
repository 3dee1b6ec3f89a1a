/*
 * Shows its child objects one at a time as logos. It advances after logoActiveTime seconds or on
 * an early NextLogo call, and raises CreditsComplete after the last logo. Init must run first to
 * count the children and start the timer.
 */
using UnityEngine;

public class SplashCreditsManager : MonoBehaviour {

    public delegate void OnCreditsComplete();

    public float logoActiveTime = 2f;

    private int _currentLogo;
    private int _numOfLogos;
    private float _logoActiveCounter;
    private float _minLogoActiveTime = 0.5f;

    public OnCreditsComplete CreditsComplete;
    private bool _isShowing;

    public void Init() {
        _numOfLogos = transform.childCount;
        _isShowing = true;
        UpdateLogos();
    }


    public void NextLogo() {
        if (_currentLogo < _numOfLogos - 1) {
            // Early calls are ignored until the logo has been shown for 0.5s; the last logo skips
            // this check.
            if (_logoActiveCounter >= _minLogoActiveTime) {
                _currentLogo++;
                _logoActiveCounter = 0;
                UpdateLogos();
            }
        } else {
            _isShowing = false;
            // A call after the handler has unsubscribed itself has no one to tell.
            if (CreditsComplete != null) CreditsComplete();
        }
    }

    private void UpdateLogos() {
        for (int i = 0; i < _numOfLogos; i++) {
            transform.GetChild(i).gameObject.SetActive(i == _currentLogo);
        }
    }

    private void Update() {
        if (_isShowing) {
            if (_logoActiveCounter >= logoActiveTime) {
                NextLogo();
            } else {
                _logoActiveCounter += Time.deltaTime;
            }
        }
    }
}
