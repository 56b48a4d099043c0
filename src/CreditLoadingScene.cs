/*
 * On each enable, sets isLoading, then clears it in Update once _timer, started with 2, completes.
 */
using UnityEngine;
using Credit;

public class CreditLoadingScene : LoadingScene
{
    private void OnEnable()
    {
        isLoading = true;
        _timer.StartTimer(2f);
    }

    UnscaledTimer _timer = new UnscaledTimer();
    void Update()
    {
        if (_timer.RunTimer())
        {
            isLoading = false;
        }
    }
}
