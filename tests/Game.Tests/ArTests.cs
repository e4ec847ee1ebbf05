// AR mode: the AR toggle, the placement on the emulated floor, the camera following the AR camera, the hint and the help.
using UnityEngine;
using Vuforia;
using Xunit;

namespace Game.Tests
{
	public class ArTests : SceneTest
	{
		/// <summary>
		/// The AR camera is looked up by name as a sibling of the AR controller's object, not
		/// through the scene's fields.
		/// </summary>
		Transform ArCam { get { return Scene.ArController.transform.parent.Find("ARCamera"); } }
		Transform Cam { get { return Scene.Camera.transform; } }

		[Fact]
		public void ArOnPlacesTheContentAndFollowsTheArCameraAndOffRestoresTheGameCamera()
		{
			// The game camera's pose and projection are captured before AR starts, so they can be
			// compared after AR is switched off.
			Vector3 pos = Cam.position;
			Quaternion rot = Cam.rotation;
			Matrix4x4 proj = Scene.Camera.projectionMatrix;

			Game.SetToggle("AR", true);
			Game.Wait(0.1f);
			int ar = LayerMask.NameToLayer("AR");
			Assert.Equal(ar, ArCam.Find("BackgroundPlane").gameObject.layer);
			Assert.Equal(ar, Object.FindObjectOfType<PlaneIndicator>().transform.GetChild(0).gameObject.layer);
			Assert.Equal(CameraClearFlags.Nothing, Scene.Camera.clearFlags);
			Assert.Equal("AR_Room", Scene.Ambiance.LastAmbiance.name);
			Assert.True(Scene.ArController.Placed);
			Assert.False(Scene.EmulatorGroundPlane.activeSelf);

			// the phone moves: the game camera takes the AR camera's pose and projection
			ArCam.position = new Vector3(1f, 2f, -3f);
			ArCam.rotation = Quaternion.Euler(20f, 30f, 0f);
			ArCam.GetComponent<Camera>().fieldOfView = 40f;
			Game.Wait(0.1f);
			// Unity's == on Vector3 and Quaternion compares within a small tolerance, so the
			// copied pose passes where exact equality could fail on float rounding.
			Assert.True(Cam.position == ArCam.position && Cam.rotation == ArCam.rotation);
			Assert.Equal(ArCam.GetComponent<Camera>().projectionMatrix, Scene.Camera.projectionMatrix);

			Game.Click("ArHelp");
			Assert.Contains("[ArHelpPopup]", Game.Screen());

			// Switching AR off must restore the captured pose, the projection, the skybox clear,
			// the park ambiance and the ground-plane state, and must close the help.
			Game.SetToggle("AR", false);
			Game.Wait(0.1f);
			Assert.True(Cam.position == pos && Cam.rotation == rot);
			Assert.Equal(proj, Scene.Camera.projectionMatrix);
			Assert.Equal(CameraClearFlags.Skybox, Scene.Camera.clearFlags);
			Assert.False(Scene.EmulatorGroundPlane.activeSelf);
			Assert.StartsWith("Park_", Scene.Ambiance.LastAmbiance.name);
			Assert.DoesNotContain("[ArHelp]", Game.Screen());
			NoExceptionLogged();
		}

		[Fact]
		public void WithNothingTrackedThePlaneShowsUntilOffAndTheHintShowsOnlyWhilePlaying()
		{
			// With the AR camera pitched up, the first AR frame finds no floor, so the content is
			// not placed and the emulated plane stays shown.
			ArCam.rotation = Quaternion.Euler(-30f, 0f, 0f); // the phone points at the ceiling
			Vector3 pos = Cam.position;
			Game.SetToggle("AR", true);
			Game.Wait(0.1f);
			Assert.False(Scene.ArController.Placed);
			Assert.True(Scene.EmulatorGroundPlane.activeSelf);
			Assert.DoesNotContain("ArNotFound", Game.Screen());

			Game.Click("Play");
			Game.Wait(1f);
			Assert.Contains("ArNotFound: \"Point the camera at the floor\"", Game.Screen());
			Assert.True(Cam.position == pos);

			// The tracking status counts from LIMITED on (the SDK's order).
			foreach (TrackableBehaviour.Status st in System.Enum.GetValues(typeof(TrackableBehaviour.Status)))
			{
				// Each status is written straight into the anchor's currentStatus field, and one
				// frame runs before the asserts read it.
				Example.SceneBuilder.Set(Object.FindObjectOfType<AnchorBehaviour>(), "currentStatus", st);
				Game.Frame();
				// Every status but NO_POSE counts as tracking, and the "ArNotFound" hint shows
				// exactly for NO_POSE.
				Assert.Equal(st != TrackableBehaviour.Status.NO_POSE, Scene.Ar.IsTracking);
				Assert.Equal(st == TrackableBehaviour.Status.NO_POSE, Game.Screen().Contains("ArNotFound"));
			}
			Game.SetToggle("AR", false);
			Assert.False(Scene.EmulatorGroundPlane.activeSelf);
		}

		[Fact]
		public void TheFollowIsScaledAndEachSessionRestoresTheCamera()
		{
			// The follower's cameraScale divides the AR camera's position: with a scale of 2, (2,
			// 6, -8) gives (1, 3, -4), and session 2's z of -16 gives -8.
			Object.FindObjectOfType<ARCamFollower>().cameraScale = 2f;
			Vector3 pos = Cam.position;
			Quaternion rot = Cam.rotation;
			// Two sessions check that the second one starts from the restored game camera and not
			// from the first session's pose.
			for (int session = 1; session <= 2; session++)
			{
				Game.SetToggle("AR", true);
				ArCam.position = new Vector3(2f, 6f, -8f * session);
				Game.Wait(0.1f);
				Assert.True(Cam.position == new Vector3(1f, 3f, -4f * session));
				Game.SetToggle("AR", false);
				Game.Wait(0.1f);
				Assert.True(Cam.position == pos && Cam.rotation == rot);
			}
		}
	}
}
