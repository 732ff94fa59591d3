// Stand-in for Unity's engine: the 2D physics step (EngineLoop.Frame calls it before Update). Only the wheel motion the
// roulette needs: a body turns at its angular velocity, which decays by its drag or is held at the speed of a running
// HingeJoint2D motor on the same object; the children that receive OnCollisionExit2D are sectors evenly spread around
// the body, and a fixed detector at the top sends OnCollisionExit2D to each sector that passes it.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Physics2DStep
    {
        public static void Step(float deltaTime)
        {
            if (deltaTime <= 0f)
            {
                return;
            }
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                HingeJoint2D joint = body.GetComponent<HingeJoint2D>();
                if (joint != null && joint.enabled && joint.useMotor)
                {
                    body.angularVelocity = joint.motor.motorSpeed;
                }
                else
                {
                    body.angularVelocity *= 1f / (1f + deltaTime * body.angularDrag);
                }
                if (body.angularVelocity == 0f)
                {
                    continue;
                }
                float from = body.rotation;
                body.MoveRotation(from + body.angularVelocity * deltaTime);
                PassDetector(body, from, body.rotation);
            }
        }

        private static void PassDetector(Rigidbody2D body, float from, float to)
        {
            List<KeyValuePair<Component, MethodInfo>> sectors = new List<KeyValuePair<Component, MethodInfo>>();
            foreach (MonoBehaviour script in body.GetComponentsInChildren<MonoBehaviour>())
            {
                MethodInfo method = FindExit(script.GetType());
                if (method != null)
                {
                    sectors.Add(new KeyValuePair<Component, MethodInfo>(script, method));
                }
            }
            int count = sectors.Count;
            if (count == 0)
            {
                return;
            }
            // Position of the detector in sector widths, on the body: sector k spans k - 0.5 .. k + 0.5.
            float width = 360f / count;
            int before = (int)Math.Floor(-from / width + 0.5f);
            int after = (int)Math.Floor(-to / width + 0.5f);
            int direction = after > before ? 1 : -1;
            for (int passed = 0; before != after && passed < count; passed++)
            {
                KeyValuePair<Component, MethodInfo> sector = sectors[((before % count) + count) % count];
                try
                {
                    sector.Value.Invoke(sector.Key, new object[] { new Collision2D() });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                before += direction;
            }
        }

        private static MethodInfo FindExit(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod("OnCollisionExit2D", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new Type[] { typeof(Collision2D) }, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
