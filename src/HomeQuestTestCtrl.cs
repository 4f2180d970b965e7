/*
 * Debug panel that moves the quest cameras with sliders. Start finds the main and sub cameras by
 * name, records the main camera's pose and field of view, and resets to them. Each change handler
 * maps its slider's 0 to 1 value onto a fixed range, applies the result to both cameras, and
 * refreshes the labels. The labels always read back from the main camera.
 */
using UnityEngine;

public class HomeQuestTestCtrl : MonoBehaviour
{
    Camera mainCamera;
    Camera subCamera;

    public UISlider positionXSlider;
    public UISlider positionYSlider;
    public UISlider positionZSlider;
    public UISlider rotationXSlider;
    public UISlider rotationYSlider;
    public UISlider rotationZSlider;
    public UISlider fieldOfViewSlider;

    public UILabel positionXLabel;
    public UILabel positionYLabel;
    public UILabel positionZLabel;
    public UILabel rotationXLabel;
    public UILabel rotationYLabel;
    public UILabel rotationZLabel;
    public UILabel fieldOfViewLabel;

    Vector3 defaultPosition;
    Vector3 defaultRotation;
    float defaultFieldOfView;

    /// <summary>
    /// Slider ranges are -20 to 20 for position, -20 to 20 degrees for rotation, and 40 to 80 for
    /// field of view. A handler maps slider value v to min + (max - min) * v.
    /// </summary>
    float maxPosition = 20; float minPosition = -20;
    float maxRotation = 20; float minRotation = -20;
    float maxFieldOfView = 80; float minFieldOfView = 40;

    void Start()
    {
        // GameObject.Find needs both cameras active under these exact names when Start runs. The
        // defaults are captured before ResetAll so there is something to restore.
        mainCamera = GameObject.Find("QuestMainCamera").GetComponent<Camera>();
        subCamera = GameObject.Find("QuestSubCamera").GetComponent<Camera>();

        defaultPosition = mainCamera.transform.localPosition;
        defaultRotation = mainCamera.transform.localEulerAngles;
        defaultFieldOfView = mainCamera.fieldOfView;

        ResetAll();
    }

    public void OnPositionXChange()
    {
        // Example: a slider at 0.75 gives -20 + 40 * 0.75 = 10, so both cameras move to local x
        // 10.
        float trueValue = minPosition + (maxPosition - minPosition) * positionXSlider.value;
        mainCamera.transform.SetLocalX(trueValue);
        subCamera.transform.SetLocalX(trueValue);
        UpdateLabels();
    }
    public void OnPositionYChange()
    {
        float trueValue = minPosition + (maxPosition - minPosition) * positionYSlider.value;
        mainCamera.transform.SetLocalY(trueValue);
        subCamera.transform.SetLocalY(trueValue);
        UpdateLabels();
    }

    public void OnPositionZChange()
    {
        float trueValue = minPosition + (maxPosition - minPosition) * positionZSlider.value;
        mainCamera.transform.SetLocalZ(trueValue);
        subCamera.transform.SetLocalZ(trueValue);
        UpdateLabels();
    }

    public void OnRotationXChange()
    {
        float trueValue = minRotation + (maxRotation - minRotation) * rotationXSlider.value;
        mainCamera.transform.SetLocalEulerAngleX(trueValue);
        subCamera.transform.SetLocalEulerAngleX(trueValue);
        UpdateLabels();
    }
    public void OnRotationYChange()
    {
    }
    public void OnRotationZChange()
    {
    }

    public void OnFieldOfView()
    {
        // Example: a slider at 0.5 gives 40 + 40 * 0.5 = 60 degrees.
        float trueValue = minFieldOfView + (maxFieldOfView - minFieldOfView) * fieldOfViewSlider.value;
        mainCamera.fieldOfView = trueValue;
        subCamera.fieldOfView = trueValue;
        UpdateLabels();
    }

    void UpdateLabels()
    {
        positionXLabel.text = "p.x = " + mainCamera.transform.localPosition.x.ToString("f2");
        positionYLabel.text = "p.y = " + mainCamera.transform.localPosition.y.ToString("f2");
        positionZLabel.text = "p.z = " + mainCamera.transform.localPosition.z.ToString("f2");

        rotationXLabel.text = "r.x = " + mainCamera.transform.localEulerAngles.x.ToString("f2");
        rotationYLabel.text = "r.y = " + mainCamera.transform.localEulerAngles.y.ToString("f2");
        rotationZLabel.text = "r.z = " + mainCamera.transform.localEulerAngles.z.ToString("f2");
        
        fieldOfViewLabel.text = "画角 " + mainCamera.fieldOfView.ToString("f2");
    }

    /// <summary>
    /// Inverts the handlers' mapping by placing each slider where the main camera's current value
    /// falls in its range. A camera at x 10 sets the slider to (10 + 20) / 40 = 0.75. Rotation is
    /// mapped for x only.
    /// </summary>
    void UpdateSliders()
    {
        positionXSlider.value = (mainCamera.transform.localPosition.x - minPosition) / (maxPosition - minPosition);
        positionYSlider.value = (mainCamera.transform.localPosition.y - minPosition) / (maxPosition - minPosition);
        positionZSlider.value = (mainCamera.transform.localPosition.z - minPosition) / (maxPosition - minPosition);

        rotationXSlider.value = (mainCamera.transform.localEulerAngles.x - minRotation) / (maxRotation - minRotation);

        fieldOfViewSlider.value = (mainCamera.fieldOfView - minFieldOfView) / (maxFieldOfView - minFieldOfView);
    }

    /// <summary>
    /// Puts the main camera back to the pose captured in Start, then syncs the labels and sliders
    /// to it.
    /// </summary>
    public void ResetAll()
    {
        mainCamera.transform.localPosition = defaultPosition;
        mainCamera.transform.localEulerAngles = defaultRotation;
        mainCamera.fieldOfView = defaultFieldOfView;
        UpdateLabels();
        UpdateSliders();
    }
}
