# make: builds the console, the stand-ins of stubs/ and the tests; make test: runs the tests;
# make service: starts the stand-in device; make start: starts the console.
CONFIG = Release
PACKAGES = $(shell dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
CONSOLE_ENV = env LD_PRELOAD=$(CURDIR)/build/kernel32.so LD_LIBRARY_PATH=$(CURDIR)/build

all:
	mkdir -p build
	gcc -shared -fPIC -o build/kernel32.so stubs/kernel32.c -ldl
	gcc -shared -fPIC -o build/vcndrvms.dll stubs/vcndrvms.c
	dotnet build tests -c $(CONFIG)

test: all
	xvfb-run -a $(CONSOLE_ENV) mono $(PACKAGES)xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/$(CONFIG)/net48/ControlServiceConsole.Tests.dll -noappdomain

service:
	mono stubs/ControlService/bin/$(CONFIG)/net48/ControlService.exe $(SETTINGS)

# The stand-ins of Windows' programs are found in the working directory; xvfb-run where there is no display.
start:
	cd stubs/windows && $(if $(DISPLAY),,xvfb-run -a) $(CONSOLE_ENV) mono $(CURDIR)/src/bin/$(CONFIG)/net48/ControlServiceConsole.exe

.PHONY: all test service start
