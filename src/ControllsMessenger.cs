/*
 * Routes on-screen control button presses to the race car controller, which is fetched from
 * RaceManager on first use and cached. Start assigns each button's on/off delegates: turbo buttons
 * toggle turboUse, rocket buttons fire, and rotate buttons set rotationUse based on the button
 * object's name. Each frame, Update enables or disables turbo and rocket buttons from their barrel
 * values and clears the fire latch once no rocket button is held. The delegates are assigned only
 * in Start, so presses before it runs do nothing here.
 */
using System;
using UnityEngine;

public class ControllsMessenger : MonoBehaviour
{
    private Car2DController _car;

    /// <summary>
    /// Latch set when a shot fires; RocketOn ignores presses until Update finds no rocket button in
    /// the Pressed state, so holding a button fires once.
    /// </summary>
    public bool isPresed;

    private const int buttonCount = 4;

    public IGUIControllsButton[] buttonsTurbo = new IGUIControllsButton[buttonCount];
    public IGUIControllsButton[] buttonsRocket = new IGUIControllsButton[buttonCount];

    public IGUIControllsButton[] rotateLeft = new IGUIControllsButton[3];
    public IGUIControllsButton[] rotateRight = new IGUIControllsButton[3];

    private Vector3 rot = new Vector3(0.5f, 0.5f, 0f);


    Car2DController Car
    {

        get
        {
            if (_car == null) {
                // If this lookup yields null, it is retried on the next access.
                _car = RaceManager.instance.carController;
            }

            return _car;
        }

    }

    public void Start()
    {
        for (int i = 0; i < buttonCount; i++) {
            buttonsTurbo[i].on = new Action(TurboOn);
            buttonsTurbo[i].off = new Action(TurboOff);
        }

        for (int i = 0; i < buttonCount; i++) {
            buttonsRocket[i].on = new Action(RocketOn);
        }

        for (int i = 0; i < rotateLeft.Length; i++) {
            AddEvent(rotateLeft[i]);
        }

        for (int i = 0; i < rotateRight.Length; i++) {
            AddEvent(rotateRight[i]);
        }
    }

    public void AddEvent(IGUIControllsButton b)
    {
        // The lambdas capture b, so each button passes its own GameObject to Rot.
        b.on = () => {
            Rot(b.gameObject);
        };

        b.off = () => {
            StopRot();
        };
    }

    public void Rot(GameObject go)
    {
        if (Car != null && Car.Enabled) {
            // A name of "Left" gives -1 and "Right" gives 1; any other name leaves rotationUse
            // unchanged.
            if (go.name == "Left") {
                Car.rotationUse = -1f;
            } else if (go.name == "Right") {
                Car.rotationUse = 1f;
            }
        }
    }

    public void StopRot()
    {
        if (Car != null && Car.SuspensionModule.Enabled) {
            Car.rotationUse = 0f;
        }
    }

    public void TurboOn()
    {
        if (Car != null && Car.TurboModule.Enabled) {
            Car.turboUse = true;
        }
    }

    public void TurboOff()
    {
        if (Car != null && Car.TurboModule.Enabled) {
            Car.turboUse = false;
        }
    }

    public void RocketOn()
    {
        if (Car != null && Car.WeaponModule.Enabled) {
            if (!isPresed) {
                Car.Fire();
                isPresed = true;
            }

        }
    }

    private void Update()
    {
        // Below 1, every turbo button not currently held is disabled; a held button stays enabled.
        if (Car.TurboModule.barrel.Value < 1) {
            for (int i = 0; i < buttonCount; i++) {
                if (buttonsTurbo[i].state != IGUIControllsButton.State.Pressed) {
                    buttonsTurbo[i].DisableBtn();
                }
            }
        } else {
            for (int i = 0; i < buttonCount; i++) {
                // The break re-enables at most one disabled button per frame; if it is still held,
                // onPress is called on it.
                if (!buttonsTurbo[i]._enabled) {
                    buttonsTurbo[i].EnableBtn();
                    if (buttonsTurbo[i]._isPressed) {
                        buttonsTurbo[i].onPress();
                    }
                    break;
                }
            }
        }

        //Fire Button
        if (Car.WeaponModule.barrel.Value < 1) {
            // One rocket button per frame changes state: the first match in array order.
            for (int i = 0; i < buttonCount; i++) {
                if (buttonsRocket[i]._enabled) {
                    buttonsRocket[i].DisableBtn();
                    break;
                }
            }
        } else {
            for (int i = 0; i < buttonCount; i++) {
                if (!buttonsRocket[i]._enabled) {
                    buttonsRocket[i].EnableBtn();
                    break;
                }
            }
        }

        bool ifAnyPressed = false;
        for (int i = 0; i < buttonCount; i++) {
            if (buttonsRocket[i].state == IGUIControllsButton.State.Pressed) {
                ifAnyPressed = true;
                break;
            }
        }
        if (!ifAnyPressed) {
            isPresed = false;
        }
    }
}
