/*
 * Nests a car's start-value groups inside one container class, which is itself not serializable.
 * StartData is the root: it holds one object of each group plus the ram's default damage. Each
 * nested object is created by its field initializer, so a new StartData has no null groups.
 */
using System;

namespace SerializableClasses
{
    // Start values of a car before any upgrade (Resources/Config/CarStartValue_{n}).
    public class CarsValues
    {
        [Serializable]
        public class StartData
        {
            public Health _health = new Health();
            public Engine _engine = new Engine();
            public Suspansion _suspansion = new Suspansion();
            public Turbo _turbo = new Turbo();
            public Rockets _rockets = new Rockets();
            public float ramDefaultDamage;
        }

        [Serializable]
        public class Health
        {
            public float BaseValue;
        }

        [Serializable]
        public class Engine
        {
            public float MaxSpeed;
            public float Torque;
        }

        [Serializable]
        public class Suspansion
        {
            public float BodyMass;
            public float WheelMass;
            public float SpringMass;
            public float Distance;
            public float Frequency;
            public float Damping;
            public float WheelsFriction;
            public float RotationAcceleration;
        }

        [Serializable]
        public class Turbo
        {
            public float Power;
            public float Angle;
            public float MaxValue;
            public float Value;
            public float UsageValue;
            public float RestoreTime;
        }

        [Serializable]
        public class Rockets
        {
            public float MaxValue;
            public float Value;
            public float StartPower;
            public float PauseTime;
            /// <summary>
            /// Values of a single rocket; the same Rocket type also makes up CarData.Rockets, one
            /// entry per upgrade level.
            /// </summary>
            public Rocket _Rocket = new Rocket();
        }

        [Serializable]
        public class Rocket
        {
            public float FlyTime;
            public float AngularSpeed;
            public float Speed;
            public int number;
            /// <summary>
            /// Starts as an empty string rather than null.
            /// </summary>
            public string spriteName = "";
            public int dmg;
        }
    }
}
