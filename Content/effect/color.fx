// effect\color: built by the stand-in ColorEffectProcessor (stubs/Content); this text is not compiled.
