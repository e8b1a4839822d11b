using UnityEngine;

public class Tutorial : MonoBehaviour {

    public GameObject[] Steps;

    int step;

    // Shows the first step alone.
    public void Reset()
    {
        step = 0;
        Show();
    }

    // A tap shows the next step; after the last one the tutorial closes.
    void OnClick()
    {
        step++;
        if (step < Steps.Length)
            Show();
        else
            gameObject.SetActive(false);
    }

    void Show()
    {
        for (int i = 0; i < Steps.Length; i++)
            Steps[i].SetActive(i == step);
    }
}
