/*
 * Keeps three skill levels and a pipe-joined Skill string that each level setter rebuilds, plus
 * plain Name and Type properties.
 */
using GalaSoft.MvvmLight;
using System;

namespace ObmeVo.Accelerate.Contracts.Entities
{
    public class SkillInfo : BaseEntity
    {
        private string skill;

        public string Skill
        {
            get { return skill; }
            // Private setter, so Skill changes only through the level setters, and it is the only
            // property here that raises PropertyChanged.
            private set { Set(() => Skill, ref skill, value); }
        }
        public string Name { get; set; }
        public string Type { get; set; }

        private string skillLevel1;
        public string SkillLevel1
        {
            get { return skillLevel1; }
            set
            {
                // Joins the incoming value with the current other levels, and null levels join as
                // empty: on a new instance, setting level 1 to A gives A||, then level 2 to B
                // gives A|B|.
                this.Skill = value + "|" + this.SkillLevel2 + "|" + this.SkillLevel3;
                this.skillLevel1 = value;
            }
        }

        private string skillLevel2;
        public string SkillLevel2
        {
            get { return skillLevel2; }
            set
            {
                this.Skill = this.SkillLevel1 + "|" + value + "|" + this.SkillLevel3;
                this.skillLevel2 = value;
            }
        }

        private string skillLevel3;
        public string SkillLevel3
        {
            get { return skillLevel3; }
            set
            {
                this.Skill = this.SkillLevel1 + "|" +this.SkillLevel2+ "|" + value;
                this.skillLevel3 =value;
            }
        }
    }
}
