// Stand-in for the Audioscan Speechmap API, which no registry serves: the configurations a Verifit offers and the client data sent to it hold what they are given; no Speechmap session is ever opened here.
using System;
using System.Collections.Generic;
using Audioscan.Audiometry;
using Audioscan.Common;

namespace Audioscan.Speechmap
{
    public interface ISpeechmap
    {
        event EventHandler<Exceptions.ApplicationException> onApplicationException;
        event EventHandler<Exceptions.ServerException> onServerException;
        event EventHandler<Exceptions.UnknownException> onUnknownException;
        event EventHandler<ISpeechmapConfigs> onSpeechmapConfigs;
        event EventHandler<bool> onSetClientData;
        event EventHandler<IMeasurementResults> onCalculateTargets;
        event EventHandler<bool> onCalibrated;
        event EventHandler<IMeasurementResults> onMeasurementResults;
        event EventHandler<IMeasurementProgress> onMeasurementProgress;
        event EventHandler<bool> onBinauralSoundFieldAssist;
        event EventHandler<bool> onCancelTest;

        bool getAppConfigurations(bool refresh);
        bool setClientData(IMode mode, Prescription prescription);
        bool calculateTargets(IStimulus stimulus, ILevel level, ISide side);
        bool isCalibrated(IMode mode, ISide side);
        bool setMeasurementTest(IMode mode, ISide side, ITestNumber test, IStimulus stimulus, ILevel level, double? duration, Action<IEqualizer> onMute, Action<IEqualizer> onUnmute);
        bool cancelTest();
    }

    public interface ISpeechmapConfigs
    {
        IEnumerable<IMode> modes { get; }
        IEnumerable<ISide> sides { get; }
        IEnumerable<ITestNumber> testnumbers { get; }
    }

    public interface IMode
    {
        string key { get; }
        IEnumerable<IFormulation> targets { get; }
        IEnumerable<IStimulus> stimuli { get; }
        IEnumerable<IInstrument> instruments { get; }
    }

    /// <summary>A prescription formula with the options it takes.</summary>
    public interface IFormulation
    {
        string key { get; }
        IEnumerable<ILanguageType> languagetypes { get; }
        IEnumerable<ITransducer> transducers { get; }
        IEnumerable<IBinaural> binaural { get; }
    }

    public interface ILanguageType { string key { get; } }

    public interface ITransducer { string key { get; } }

    public interface IBinaural { string key { get; } }

    public interface ISide { string key { get; } }

    public interface ITestNumber { string key { get; } }

    public interface ILevel { string key { get; } }

    public interface IVenting { string key { get; } }

    public interface IStimulus
    {
        string key { get; }
        IEnumerable<ILevel> levels { get; }
    }

    public interface IInstrument
    {
        string key { get; }
        IEnumerable<IVenting> ventings { get; }
    }

    /// <summary>The hearing instrument's equalizer state handed to the mute callbacks.</summary>
    public interface IEqualizer
    {
    }

    public interface IMeasurementProgress
    {
        ICurve left_ltass { get; }
        ICurve left_percentile30 { get; }
        ICurve left_percentile99 { get; }
        ICurve right_ltass { get; }
        ICurve right_percentile30 { get; }
        ICurve right_percentile99 { get; }
    }

    public interface IMeasurementResults : IMeasurementProgress
    {
        ICurve left_targets { get; }
        ICurve right_targets { get; }
    }

    public class Audiometry
    {
        public Audiometry(Audiogram threshold, Audiogram boneConduction, Audiogram ucl)
        {
            this.threshold = threshold;
            this.boneConduction = boneConduction;
            this.ucl = ucl;
        }

        public Audiogram threshold { get; }
        public Audiogram boneConduction { get; }
        public Audiogram ucl { get; }
    }

    public class Assessment
    {
        public Assessment(Age age, Audiometry left, Audiometry right)
        {
            this.age = age;
            this.left = left;
            this.right = right;
        }

        public Age age { get; }
        public Audiometry left { get; }
        public Audiometry right { get; }

        public static Audiometry Audiometry(Audiogram threshold, Audiogram boneConduction, Audiogram ucl)
        {
            return new Audiometry(threshold, boneConduction, ucl);
        }

        public class Age
        {
            private Age(int value, string unit)
            {
                this.value = value;
                this.unit = unit;
            }

            public int value { get; }
            public string unit { get; }

            public static Age Years(int years)
            {
                return new Age(years, "years");
            }

            public static Age Months(int months)
            {
                return new Age(months, "months");
            }
        }
    }

    public class Fitting
    {
        public Fitting(ITransducer transducer, IInstrument leftInstrument, IVenting leftVenting, IInstrument rightInstrument, IVenting rightVenting, IBinaural binaural)
        {
            this.transducer = transducer;
            this.leftInstrument = leftInstrument;
            this.leftVenting = leftVenting;
            this.rightInstrument = rightInstrument;
            this.rightVenting = rightVenting;
            this.binaural = binaural;
        }

        public ITransducer transducer { get; }
        public IInstrument leftInstrument { get; }
        public IVenting leftVenting { get; }
        public IInstrument rightInstrument { get; }
        public IVenting rightVenting { get; }
        public IBinaural binaural { get; }
    }

    public class Prescription
    {
        public Prescription(IFormulation formulation, ILanguageType languageType, Fitting fitting, Assessment assessment, IEnumerable<ISide> sides)
        {
            this.formulation = formulation;
            this.languageType = languageType;
            this.fitting = fitting;
            this.assessment = assessment;
            this.sides = sides;
        }

        public IFormulation formulation { get; }
        public ILanguageType languageType { get; }
        public Fitting fitting { get; }
        public Assessment assessment { get; }
        public IEnumerable<ISide> sides { get; }

        public static Assessment Assessment(Assessment.Age age, Audiometry left, Audiometry right)
        {
            return new Assessment(age, left, right);
        }
    }
}
