/*
 * Builds fixed phase timetables for a group of three or four traffic lights that sit as children
 * of this object. CreateLogicLights counts the children and passes control to ThreeLightState or
 * QuadroLightState. Each of those writes a fresh list of TSLight phases into each child's
 * TSTrafficLight, in child order, with every duration derived from greenLightTime and
 * yellowLightTime. The lists are staggered so the children take turns at green, and
 * TSTrafficLightController later plays them in sequence.
 */
using UnityEngine;

/// <summary>
/// A script that converts the child lights into light states depending on the number of children.
/// </summary>
public class TSTrafficLightGroupManager : MonoBehaviour
{
   /// <summary>
   /// Seconds each child spends on green per cycle. Every red duration in the generated timetables
   /// is built from this and yellowLightTime, so changing it shifts all of them.
   /// </summary>
   public float greenLightTime = 25; //Сколько будет гореть зелёный цвет на светофоре
   /// <summary>
   /// Seconds of each yellow phase. A generated timetable has a yellow both before and after each
   /// green.
   /// </summary>
   public float yellowLightTime = 3; //Сколько будет гореть жёлтый цвет на светофоре

   /// <summary>
   /// Function that converts the child traffic lights into traffic light states
   /// if this gameObject has three or four children.
   /// </summary>
   public void CreateLogicLights()
   {
      // Any child count other than three or four leaves the children's phase lists untouched.
      // Child order decides which timetable a light gets, so reordering the children in the
      // hierarchy changes which one goes green first.
      int countChild = transform.childCount;
      if (countChild == 3)
      {
         ThreeLightState();
      }
      else if (countChild == 4)
      {
         QuadroLightState();
      }
   }

   /// <summary>
   /// The component has no runtime role and removes itself when it wakes. The phase lists it has
   /// already written stay on the children's TSTrafficLight components.
   /// </summary>
   private void Awake()
   {
      Destroy(this);
   }

   /// <summary>
   /// Four-way timetable. With the defaults (green 25, yellow 3, one slot of 28 s), child 0 runs
   /// G25 Y3 R84 Y3 and child 1 runs R28 Y3 G25 Y3 R56. Child 2 runs R56 Y3 G25 Y3 R28 and child 3
   /// runs R84 Y3 G25 Y3. Greens therefore start at 0 s, 31 s, 59 s and 87 s. Each child needs a
   /// TSTrafficLight, or the assignment to lights throws.
   /// </summary>
   private void QuadroLightState()
   {
      var light1 = transform.GetChild(0).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var light2 = transform.GetChild(1).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var light3 = transform.GetChild(2).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var light4 = transform.GetChild(3).GetComponent<TrafficLightSpace.TSTrafficLight>();
      
      // Each slot gets its own TSLight instance because TSLight is a class; sharing one instance
      // would let later writes overwrite earlier phases.
      var lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[0].lightTime = greenLightTime;
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[2].lightTime = 3 * (greenLightTime + yellowLightTime);
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      // The new list holds its own copy of the element references, so pointing the lights variable
      // at a new array below leaves this child's list intact.
      light1.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
      lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[0].lightTime = greenLightTime + yellowLightTime;
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[2].lightTime = greenLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      lights[4].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[4].lightTime = 2 * (greenLightTime + yellowLightTime);
      light2.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
      lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[0].lightTime = 2 * (greenLightTime + yellowLightTime);
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[2].lightTime = greenLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      lights[4].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[4].lightTime = greenLightTime + yellowLightTime;
      light3.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
      lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[0].lightTime = 3 * (greenLightTime + yellowLightTime);
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[2].lightTime = greenLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      light4.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
   }

   /// <summary>
   /// Three-way timetable with the same layout. With the defaults, child 0 runs G25 Y3 R56 Y3 and
   /// child 1 runs R28 Y3 G25 Y3 R28. Child 2 runs R56 Y3 G25 Y3, so greens start at 0 s, 31 s and
   /// 59 s. Child 1's trailing and leading reds are two phases of one colour, which the controller
   /// plays back to back as one 56 s red.
   /// </summary>
   private void ThreeLightState()
   {
      var light1 = transform.GetChild(0).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var light2 = transform.GetChild(1).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var light3 = transform.GetChild(2).GetComponent<TrafficLightSpace.TSTrafficLight>();
      var lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[0].lightTime = greenLightTime;
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Red;
      // The red covers the other two children's green and yellow: 2 × (25 + 3) = 56 s with the
      // defaults.
      lights[2].lightTime = greenLightTime + greenLightTime + yellowLightTime + yellowLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      light1.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
      lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[0].lightTime = greenLightTime + yellowLightTime;
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[2].lightTime = greenLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      lights[4].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[4].lightTime = greenLightTime + yellowLightTime;
      light2.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
      lights = new TrafficLightSpace.TSLight[] {new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight(), new TrafficLightSpace.TSLight()};
      lights[0].lightType = TrafficLightSpace.TrafficLightType.Red;
      lights[0].lightTime = greenLightTime + greenLightTime + yellowLightTime + yellowLightTime;
      lights[1].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[1].lightTime = yellowLightTime;
      lights[2].lightType = TrafficLightSpace.TrafficLightType.Green;
      lights[2].lightTime = greenLightTime;
      lights[3].lightType = TrafficLightSpace.TrafficLightType.Yellow;
      lights[3].lightTime = yellowLightTime;
      light3.lights = new System.Collections.Generic.List<TrafficLightSpace.TSLight>(lights);
   }
}
