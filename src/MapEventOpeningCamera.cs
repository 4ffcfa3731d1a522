/*
 * Plays the opening camera animation on the world map. StartEvent spawns the camera prefab under
 * the world root and poses it at the start of its clip without running it; OnUpdate keeps the map
 * camera on that node until no UI transition is running, then plays the clip and finishes the
 * event once it stops. Load must run first, since it sets the READY state and the world that
 * StartEvent uses.
 */
using UnityEngine;

public class MapEventOpeningCamera : MapEvent {

    public override void OnFinish(WorldMap world)
    {
        Debug.Log("MapEventOpeningCamera Bridges - OnFinish");
    }

    public override void StartEvent()
    {
        if(m_state == EventState.READY)
        {
            GameObject cameraOpenObject = Instantiate(Resources.Load("WorldMap/GamePrefabs/OpeningCamera")) as GameObject;
            Vector3 localPos = cameraOpenObject.transform.localPosition;
            Vector3 defaultScale = cameraOpenObject.transform.localScale;
            // Assigning the parent keeps the world position and changes the local values, so the
            // prefab's own local position and scale are restored right after.
            cameraOpenObject.transform.parent = m_world.GetRootTransform();
            cameraOpenObject.transform.localPosition = localPos;
            cameraOpenObject.transform.localScale = defaultScale;
            m_CameraNode = cameraOpenObject;
            m_CameraNode.animation.Play();
            // Playing, seeking to 0.01 s, sampling and stopping poses the node at the start of the
            // clip without letting it advance.
            m_CameraNode.animation[m_CameraNode.animation.clip.name].time = 0.01f;
            m_CameraNode.animation[m_CameraNode.animation.clip.name].enabled = true;
            m_CameraNode.animation.Sample();
            m_CameraNode.animation[m_CameraNode.animation.clip.name].enabled = false;
            m_CameraNode.animation.Stop();
            m_state = EventState.PLAYING;
            UseCameraSmoothing = true;
        }
    }

    private bool m_startedAnimation;

    public override void OnUpdate()
    {
        if (m_state == EventState.PLAYING)
        {
            if (!m_startedAnimation)
            {
                // Runs every frame until the animation starts, so the camera stays on the node
                // through any screen transition.
                m_world.FocusCameraOnObject(m_CameraNode);
                if (!UIManager.IsInTransition())
                {
                    m_startedAnimation = true;
                    m_CameraNode.animation.Play();
                }
            }

            // Checked only after Play has been called here, so the stopped pose left by StartEvent
            // does not end the event.
            if (m_startedAnimation && !m_CameraNode.animation.isPlaying)
            {
                m_state = EventState.FINISHED;
            }
        }
    }

    private void OnAnimationFinish()
    {
    }

    public override void Load(WorldMap world)
    {
        m_state = EventState.READY;
        m_world = world;
    }
}
