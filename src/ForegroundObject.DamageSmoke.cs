/*
 * Spawns drifting damage smoke for player units that do not skip it, throttled per unit by the
 * emissionSkipCount field, which is kept between calls. The smoke is a reusable object from
 * DatabaseContent placed near the unit's center and sent toward a random nearby point. With
 * UseHeavy it uses the heavy smoke type and adds two slow embers that start where the smoke
 * started and drift farther.
 */
using System.Drawing;


namespace AIWar
{
    public partial class ForegroundObject
    {
        public void EmitDamageSmoke(bool UseHeavy)
        {
            if (!this.IsPlayerUnit)
                return;
            if (UnitData.SkipsDamageSmoke)
                return;
            // A moving unit emits on every call because the count is never below zero; a
            // stationary unit returns on ten calls, emits on the eleventh, and the count resets.
            if (emissionSkipCount >= (this.IsMoving ? 0 : 10))
                emissionSkipCount = 0;
            else
            {
                emissionSkipCount++;
                return;
            }

            int offsetRadius = UnitData.LoneUnitRadius / 2;
            // The spawn offset is a random angle with a random length below half the radius; a
            // radius of 40 gives offsets under 20 pixels, and a radius under 2 gives no offset.
            FInt angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
            int shift_x;
            shift_x = (Configuration.PermanentRandom.Next(0, offsetRadius) * Mat.Cos(angle)).IntValue;
            int shift_y;
            shift_y = (Configuration.PermanentRandom.Next(0, offsetRadius) * Mat.Sin(angle)).IntValue;
            ForegroundObject explosionObject;
            explosionObject = DatabaseContent.GetNewReusableObject(LocationCenter.X + shift_x, LocationCenter.Y + shift_y, CurrentPlanet, UseHeavy ? ForegroundObjectType.DamageSmokeHeavy : ForegroundObjectType.DamageSmokeLight);
            explosionObject.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
            if (this.IsMoving)
                explosionObject.FadeInAmount = 255;

            // The drift target is measured from the smoke's own spawn point and lies less than
            // twice the unit radius away.
            int offset2Radius = UnitData.LoneUnitRadius + UnitData.LoneUnitRadius;
            angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
            shift_x = (Configuration.PermanentRandom.Next(0, offset2Radius) * Mat.Cos(angle)).IntValue;
            shift_y = (Configuration.PermanentRandom.Next(0, offset2Radius) * Mat.Sin(angle)).IntValue;

            explosionObject.SetDestination(new Point(explosionObject.LocationCenter.X + shift_x, explosionObject.LocationCenter.Y + shift_y), false, false);

            if (UseHeavy)
            {
                ForegroundObject smokeObject = DatabaseContent.GetNewReusableObject(explosionObject.LocationCenter.X, explosionObject.LocationCenter.Y, CurrentPlanet, ForegroundObjectType.ExplosionEmberSlow);
                smokeObject.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));

                // Each ember draws its own angle and distance, up to four unit radii, double the
                // smoke's drift.
                int offset3Radius = offset2Radius + offset2Radius;
                angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                shift_x = (Configuration.PermanentRandom.Next(0, offset3Radius) * Mat.Cos(angle)).IntValue;
                shift_y = (Configuration.PermanentRandom.Next(0, offset3Radius) * Mat.Sin(angle)).IntValue;

                smokeObject.SetDestination(new Point(smokeObject.LocationCenter.X + shift_x, smokeObject.LocationCenter.Y + shift_y), false, false);


                smokeObject = DatabaseContent.GetNewReusableObject(explosionObject.LocationCenter.X, explosionObject.LocationCenter.Y, CurrentPlanet, ForegroundObjectType.ExplosionEmberSlow);
                smokeObject.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                shift_x = (Configuration.PermanentRandom.Next(0, offset3Radius) * Mat.Cos(angle)).IntValue;
                shift_y = (Configuration.PermanentRandom.Next(0, offset3Radius) * Mat.Sin(angle)).IntValue;

                smokeObject.SetDestination(new Point(smokeObject.LocationCenter.X + shift_x, smokeObject.LocationCenter.Y + shift_y), false, false);
            }
        }
    }
}
