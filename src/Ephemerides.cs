/*
 * Stores one float per named body or point by overriding each property of the Ephemerides base and
 * sending it to a matching underscore-prefixed field. The fields are inherited because this class
 * declares none of its own. Each getter returns its field and each setter writes the value as
 * given, so whatever code fills an instance decides the values, and any reader sees exactly those
 * values. No property computes, checks or converts anything, and none touches another property's
 * field, so values can be set in any order and each assignment changes only itself.
 */
namespace AstrologicalChartsPro
{
    /// <summary>
    /// Ephemerides
    /// </summary>
    public class RealEphemerides:Ephemerides
    {
        #region Properties

        /// <summary>
        /// The setter stores the value exactly as given. It does no range check, does no
        /// wrap-around and does not reject NaN or infinity, so a caller passing 370 or -10 reads
        /// back 370 or -10. Any normalising must happen before the value is set, and the same holds
        /// for every property below.
        /// </summary>
        public override float Sun
        {
            get
            {
                // Reads the inherited field directly, so a value written to _Sun by base-class
                // code is also seen here. Until something sets it, the getter returns whatever the
                // base leaves in that field.
                return _Sun;
            }
            set
            {
                // A float keeps about seven significant digits, so 123.456789 is stored as roughly
                // 123.4568. A double from a calculation needs an explicit cast before it can be
                // assigned, and that cast rounds it.
                _Sun = value;
            }
        }

        /// <summary>
        /// Moon and WhiteMoon are stored in separate fields, so setting one leaves the other
        /// unchanged.
        /// </summary>
        public override float Moon
        {
            get
            {
                return _Moon;
            }
            set
            {
                _Moon = value;
            }
        }

        public override float Mercury
        {
            get
            {
                return _Mercury;
            }
            set
            {
                _Mercury = value;
            }
        }
 
        public override float Venus
        {
            get
            {
                return _Venus;
            }
            set
            {
                _Venus = value;
            }
        }
 
        public override float Mars
        {
            get
            {
                return _Mars;
            }
            set
            {
                _Mars = value;
            }
        }

        public override float Jupiter
        {
            get
            {
                return _Jupiter;
            }
            set
            {
                _Jupiter = value;
            }
        }

        public override float Saturn
        {
            get
            {
                return _Saturn;
            }
            set
            {
                _Saturn = value;
            }
        }
 
        public override float Uranus
        {
            get
            {
                return _Uranus;
            }
            set
            {
                _Uranus = value;
            }
        }
 
        public override float Neptune
        {
            get
            {
                return _Neptune;
            }
            set
            {
                _Neptune = value;
            }
        }
 
        public override float Pluto
        {
            get
            {
                return _Pluto;
            }
            set
            {
                _Pluto = value;
            }
        }
 
        /// <summary>
        /// Each property name maps one-to-one to the field with the same name plus an underscore
        /// prefix. Adding a property here requires an abstract or virtual member on Ephemerides and
        /// a field there that this class can reach.
        /// </summary>
        public override float Irida
        {
            get
            {
                return _Irida;
            }
            set
            {
                _Irida = value;
            }
        }
 
        /// <summary>
        /// NodeUpTrue and NodeUpMidle are stored independently and neither is derived from the
        /// other. A caller that needs both must set both.
        /// </summary>
        public override float NodeUpTrue
        {
            get
            {
                return _NodeUpTrue;
            }
            set
            {
                _NodeUpTrue = value;
            }
        }
 
        public override float Lilit
        {
            get
            {
                return _Lilit;
            }
            set
            {
                _Lilit = value;
            }
        }
 
        public override float Kupidon
        {
            get
            {
                return _Kupidon;
            }
            set
            {
                _Kupidon = value;
            }
        }

        public override float Gades
        {
            get
            {
                return _Gades;
            }
            set
            {
                _Gades = value;
            }
        }

        public override float Zevs
        {
            get
            {
                return _Zevs;
            }
            set
            {
                _Zevs = value;
            }
        }

        public override float Kronos
        {
            get
            {
                return _Kronos;
            }
            set
            {
                _Kronos = value;
            }
        }

        public override float Apollon
        {
            get
            {
                return _Apollon;
            }
            set
            {
                _Apollon = value;
            }
        }

        public override float Admetos
        {
            get
            {
                return _Admetos;
            }
            set
            {
                _Admetos = value;
            }
        }

        public override float Vulkan
        {
            get
            {
                return _Vulkan;
            }
            set
            {
                _Vulkan = value;
            }
        }
 
        public override float Poseidon
        {
            get
            {
                return _Poseidon;
            }
            set
            {
                _Poseidon = value;
            }
        }
 
        /// <summary>
        /// Nothing ties this value to Moon, even though the names are alike, because it reads and
        /// writes only its own field.
        /// </summary>
        public override float WhiteMoon
        {
            get
            {
                return _WhiteMoon;
            }
            set
            {
                _WhiteMoon = value;
            }
        }

        public override float Prozerpina
        {
            get
            {
                return _Prozerpina;
            }
            set
            {
                _Prozerpina = value;
            }
        }
 
        public override float Priap
        {
            get
            {
                return _Priap;
            }
            set
            {
                _Priap = value;
            }
        }
 
        public override float Razi
        {
            get
            {
                return _Razi;
            }
            set
            {
                _Razi = value;
            }
        }
 
        public override float Haurang
        {
            get
            {
                return _Haurang;
            }
            set
            {
                _Haurang = value;
            }
        }

        public override float Vanand
        {
            get
            {
                return _Vanand;
            }
            set
            {
                _Vanand = value;
            }
        }
 
        public override float Vakshia
        {
            get
            {
                return _Vakshia;
            }
            set
            {
                _Vakshia = value;
            }
        }
 
        public override float Rapitvina
        {
            get
            {
                return _Rapitvina;
            }
            set
            {
                _Rapitvina = value;
            }
        }
 
        public override float Druge
        {
            get
            {
                return _Druge;
            }
            set
            {
                _Druge = value;
            }
        }
 
        public override float Cerera
        {
            get
            {
                return _Cerera;
            }
            set
            {
                _Cerera = value;
            }
        }
 
        public override float Pallada
        {
            get
            {
                return _Pallada;
            }
            set
            {
                _Pallada = value;
            }
        }
 
        public override float Junona
        {
            get
            {
                return _Junona;
            }
            set
            {
                _Junona = value;
            }
        }
 
        public override float Vesta
        {
            get
            {
                return _Vesta;
            }
            set
            {
                _Vesta = value;
            }
        }
 
        public override float Hiron
        {
            get
            {
                return _Hiron;
            }
            set
            {
                _Hiron = value;
            }
        }
 
        /// <summary>
        /// Setters raise no event and take no lock. Code that shows these values must read them
        /// again after any change, and concurrent writers need their own coordination.
        /// </summary>
        public override float Fall
        {
            get
            {
                return _Fall;
            }
            set
            {
                _Fall = value;
            }
        }

        public override float Tishtar
        {
            get
            {
                return _Tishtar;
            }
            set
            {
                _Tishtar = value;
            }
        }

        public override float Aza
        {
            get
            {
                return _Aza;
            }
            set
            {
                _Aza = value;
            }
        }
 
        /// <summary>
        /// Like NodeUpTrue, this property only keeps what it is given, so whichever code computes
        /// the value is responsible for its correctness.
        /// </summary>
        public override float NodeUpMidle
        {
            get
            {
                return _NodeUpMidle;
            }
            set
            {
                _NodeUpMidle = value;
            }
        }
        #endregion
    }
}
