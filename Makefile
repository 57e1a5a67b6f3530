# make test: builds everything (native stand-ins included) and runs every test under Xvfb.
# make run: starts the serial programmer stand-in, then the program on the current DISPLAY.
#   STANDIN_ARGS passes options to the stand-in (see README), e.g. make run STANDIN_ARGS="--set 3C";
#   USB=1 also starts the USB programmer stand-in (port USB0), BRIDGE=1 the USB-to-UART bridge
#   stand-in (port /dev/usbuart93).
NATIVE = $(CURDIR)/build/native
ENV = MONO_IOMAP=all ALSA_CONFIG_PATH=$(CURDIR)/stubs/alsa/asound.conf LD_PRELOAD=$(NATIVE)/libptymodem.so:$(NATIVE)/libwinapi.so:$(NATIVE)/libpathcase.so \
	LD_LIBRARY_PATH=$(NATIVE)
EXE = src/bin/Debug/net48/EPConsole.exe
STANDIN = stubs/SerialStandIn/bin/Debug/net48/SerialStandIn.exe
STANDIN_PORT = /dev/ttyS90
STANDIN_ARGS =
USB =
BRIDGE =

.PHONY: native build test run

native:
	mkdir -p $(NATIVE)
	gcc -shared -fPIC -O2 -o $(NATIVE)/libptymodem.so stubs/native/ptymodem.c -ldl
	gcc -shared -fPIC -O2 -o $(NATIVE)/libwinapi.so stubs/native/winapi.c -lX11 -lpthread
	gcc -shared -fPIC -O2 -o $(NATIVE)/libpathcase.so stubs/native/pathcase.c -ldl
	ln -sf libwinapi.so $(NATIVE)/libuser32.dll.so
	ln -sf libwinapi.so $(NATIVE)/libwinusb.dll.so

build: native
	dotnet build EPConsole.slnx

test: build
	$(ENV) xvfb-run -a -s "-screen 0 1280x800x24" dotnet test EPConsole.slnx --no-build

run: build
	$(ENV) mono $(STANDIN) --port $(STANDIN_PORT) $(STANDIN_ARGS) & sp=$$!; \
	if [ -n "$(USB)" ]; then $(ENV) mono $(STANDIN) --usb & sp="$$sp $$!"; fi; \
	if [ -n "$(BRIDGE)" ]; then $(ENV) mono $(STANDIN) --bridge $(STANDIN_ARGS) & sp="$$sp $$!"; fi; \
	trap "kill $$sp" EXIT; \
	while [ ! -e $(STANDIN_PORT) ] || { [ -n "$(USB)" ] && [ ! -e /dev/ttyS92 ]; } || \
		{ [ -n "$(BRIDGE)" ] && [ ! -e /dev/usbuart93 ]; }; do sleep 0.2; done; \
	$(ENV) mono $(EXE)
